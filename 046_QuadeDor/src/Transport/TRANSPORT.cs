/*
 * Runs a background loop that keeps a link alive over an IConnection and serves it. Start stops
 * any earlier run, wires the connection and launches pollProc. Stop cancels the loop, waits for it
 * and disposes the connection. On each 50 ms tick the loop connects, then logs in (PIN, then a
 * version query) and logs in again every 4.5 s. It then polls object states through a StatesReader
 * and runs up to 10 commands that client threads queued with AddReact. Any failure sends it back
 * to connecting. Connect and disconnect events fire once per change of _isConnected.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuadeDor.Parsing;

namespace QuadeDor.Transport
{
    internal sealed class Transport
    {
        internal bool IsConnected
        {
            get
            {
                return (_connection != null && _connection.IsReady && _isConnected.HasValue && _isConnected.Value);
            }
        }

        internal event EventHandler<PanelVersion> OnGalaxyConnected;

        internal event EventHandler OnGalaxyDisconnected;


        /// <summary>
        /// Получены события Galaxy
        /// </summary>
        internal event EventHandler<GalaxyEventArgs> EventRecieved;

        /// <summary>
        /// Получены состояния объектов Galaxy
        /// </summary>
        internal event EventHandler<StatesEventArgs> ObjectsStatesRecieved;


        /// <summary>
        /// Запуск транспорта
        /// </summary>
        /// <param name="connection"></param>
        internal void Start(IConnection connection)
        {
            // Shuts down any previous loop and connection before their fields are replaced.
            Stop();
            _connection = connection;
            // Adds the delegates subscribed to EventRecieved at this moment straight to the
            // connection's event, so handlers added to Transport after Start are not forwarded.
            _connection.EventRecieved += EventRecieved;
            // A new queue drops any commands left from a previous session.
            _reacts = new ConcurrentQueue<TransportReact>();
            //запуск задачи
            _cts = new CancellationTokenSource();
            // pollProc returns at its first await, so Start doesn't block while the loop runs on a
            // pool thread.
            _pollTask = pollProc(_cts.Token);
        }

        /// <summary>
        /// Остановка транспорта
        /// </summary>
        internal void Stop()
        {
            // Exceptions from cancel, wait or dispose are swallowed, so the reset at the end
            // always runs.
            try
            {
                if (_cts != null)
                {
                    _cts.Cancel();
                    // Blocks until pollProc returns, which it does when Task.Delay(50, token)
                    // throws on cancellation.
                    _pollTask?.Wait();
                }
                if (_connection != null)
                {
                    _connection.EventRecieved -= EventRecieved;
                    // Cancel already ran the registration in pollProc that disposes this
                    // connection, so this is a second Dispose on the same object.
                    _connection?.Dispose();
                    _connection = null;
                }
            }
            catch (Exception) { }
            // Stop raises no OnGalaxyDisconnected and leaves _isConnected unchanged; IsConnected
            // turns false only because _connection is now null.
            _statesReader = null;
            _reacts = new ConcurrentQueue<TransportReact>();
        }


        internal Transport()
        {
            // null means the link state is not yet known, so the first transition either way
            // raises its event.
            _isConnected = null;
            _reacts = new ConcurrentQueue<TransportReact>();
            _statesReader = null;
            // A completed task keeps _pollTask non-null before the first Start.
            _pollTask = Task.FromResult(0);
            _cts = null;
        }

        private void onStatesReaderStates(object sender, StatesEventArgs e)
        {
            // Re-raises the states of the current StatesReader with this Transport as sender.
            ObjectsStatesRecieved?.Invoke(this, e);
        }


        /// <summary>
        /// Вход на линк
        /// </summary>
        /// <returns></returns>
        private bool login()
        {
            //PIN
            var config = _connection.DoCommandSync(new Packet(Protocol.PacketType.PIN, _connection.Parameters.RemoteCode + "*1"));
            // The PIN packet text is the connection's RemoteCode followed by "*1"; any reply other
            // than CONFIG, or no reply, fails the login.
            if ((config == null) || (config.PacketType != Protocol.PacketType.CONFIG))
                return false;

            // Version query; no reply counts as a lost link.
            var vers = _connection.DoCommandSync(new Packet(Protocol.PacketType.EXTEND, "VN"));
            if (vers == null) return false;

            // The parse result is ignored, so a failed parse doesn't fail the login; _panelVersion
            // takes whatever TryParse writes and is later passed to OnGalaxyConnected.
            PanelVersion.TryParse(vers, out _panelVersion);

            //пересоздание объекта чтения состояний


            if (_statesReader != null)
            {
                // Unsubscribes the old reader so it can no longer raise states into this
                // Transport.
                _statesReader.ObjectsStateReceived -= onStatesReaderStates;
                _statesReader = null;
            }
            // The reader is configured from _connection.Parameters.PanelVersion, not from the
            // version parsed above. Each login, including the relogin every 4.5 s, starts a fresh
            // reader.
            _statesReader = new StatesReader(_connection.Parameters.PanelVersion);
            _statesReader.ObjectsStateReceived += onStatesReaderStates;
            return true;

        }


        /// <summary>
        /// Выполнение команд, добавленных из клиентского потока.
        /// Не более 10 команд за раз!
        /// </summary>
        /// <returns>возвращает TRUE если была выполнена хотя бы одна команда, null если произошла ошибка линка</returns> 
        private bool? executeReacts(CancellationToken token)
        {
            // Each call runs at most 10 commands, so the loop returns to state polling and the
            // relogin check between batches. For example, 25 queued commands take three ticks (10,
            // 10, 5), and the fourth tick returns false.
            var count = 0;
            while ((0 < _reacts.Count) && (count < 10) && (!token.IsCancellationRequested))
            {
                TransportReact react;
                // A failed dequeue returns null, which the loop treats as a lost link.
                if (!_reacts.TryDequeue(out react)) return null;
                var answer = _connection.DoCommandSync(react.React);
                // No reply means a lost link; the dequeued command is dropped without
                // HandleReactResult being called.
                if (answer == null) return null;
                count++;

                // Any reply other than REJECT is reported to the source as success.
                react.Source?.HandleReactResult(react, answer.PacketType != Protocol.PacketType.REJECT);
            }
            // false when nothing ran, because the queue was empty or cancellation was requested;
            // the loop then waits longer.
            return count > 0;
        }

        /// <summary>
        /// Добавление команды в очереди
        /// </summary>
        /// <param name="react">команда в очередь</param>
        internal void AddReact(TransportReact react)
        {
            // Commands added while not connected are discarded silently, and their Source is not
            // notified.
            if (IsConnected) _reacts.Enqueue(react);
        }

        private ConcurrentQueue<TransportReact> _reacts;
        /// <summary>
        /// Three states: null for unknown, true for connected and false for lost. This field
        /// decides which event fires.
        /// </summary>
        private bool? _isConnected;
        private StatesReader _statesReader;
        private PanelVersion _panelVersion;
        private IConnection _connection;
        private Task _pollTask;
        private CancellationTokenSource _cts;

        /// <summary>
        /// Состояние транспорта
        /// </summary>
        private enum StateCommand
        {
            /// <summary>
            /// Требуется отконнектиться и переподключиться
            /// </summary>
            NeedConnect,

            /// <summary>
            /// Требуется отправить PIN
            /// </summary>
            NeedLogin,

            /// <summary>
            /// Нужно опрашивать состояния
            /// </summary>
            Poll
        }

        /// <summary>
        /// Опрос очереди команд и состояния объектов
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task pollProc(CancellationToken token)
        {
            // Forces the method to yield before any work, so the caller of pollProc gets the task
            // at once.
            await Task.Delay(1).ConfigureAwait(false);
            var state = StateCommand.NeedConnect;
            var reloginSw = new Stopwatch();
            // On cancellation, disposes whichever connection _connection holds when the token
            // fires.
            token.Register(() => _connection.Dispose());
            // The body of this outer loop is the whole try/catch, so after an exception is caught
            // below the inner loop starts again, with state and reloginSw kept.
            while (!token.IsCancellationRequested)
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // ждем 50 мсек
                    try
                    {
                        // Sets the minimum tick of 50 ms. Cancellation throws here, and returning
                        // ends the task that Stop waits on.
                        await Task.Delay(50, token);
                    }
                    catch (TaskCanceledException)
                    {
                        //уходим по отмене
                        return;
                    }

                    // Only NeedConnect needs handling here; the other states fall through to the
                    // login check.
                    switch (state)
                    {
                        case StateCommand.NeedConnect:
                            // A failed Open stays in NeedConnect and retries on the next tick.
                            if (!_connection.Open())
                            {
                                doLinkLostRoutine();
                                reloginSw.Stop();
                                continue;
                            }

                            state = StateCommand.NeedLogin;
                            // Starts the timer that measures the relogin interval.
                            reloginSw.Restart();
                            break;
                    }

                    // раз в 4.5 сек необходимо входить в линк снова
                    if (state == StateCommand.NeedLogin || reloginSw.ElapsedMilliseconds >= 4500)
                    {

                        // Runs right after a connect, or on the first tick at or after 4500 ms
                        // since the last login. Every relogin sends PIN and VN again and rebuilds
                        // the StatesReader.
                        if (!login())
                        {
                            state = StateCommand.NeedConnect;
                            doLinkLostRoutine();
                            reloginSw.Stop();
                            continue;
                        }
                        state = StateCommand.Poll;
                        reloginSw.Restart();
                    }
                    // Called on every tick, but OnGalaxyConnected fires only on the change from
                    // unknown or false. That change comes after the login and before the first
                    // state poll.
                    doLinkOkRoutine();
                    // The reader gets the DIP switch flag and the connection's DoCommandSync as
                    // its send function; false means the link failed.
                    if (!_statesReader.Poll(_connection.Parameters.IsDipswitch8On, _connection.DoCommandSync))
                    {
                        state = StateCommand.NeedConnect;
                        doLinkLostRoutine();
                        reloginSw.Stop();
                        continue;
                    }

                    // Commands run only after a successful state poll in the same tick.
                    var resultCommand = executeReacts(token);
                    if (resultCommand == null)
                    {
                        state = StateCommand.NeedConnect;
                        doLinkLostRoutine();
                        reloginSw.Stop();
                        continue;
                    }
                    // если все команды выполнены и реактов больше нет - то ожидаем
                    if (!token.IsCancellationRequested && !resultCommand.Value)
                    {

                        try
                        {
                            // With no commands run, an idle tick lasts about 250 ms instead of 50.
                            // This delay has no token, so a cancellation waits out these 200 ms
                            // and is noticed at the next Delay(50, token).
                            await Task.Delay(200);
                        }
                        catch (TaskCanceledException)
                        {
                            //уходим по отмене
                            continue;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failure inside the loop is treated as a lost link and the loop reconnects.
                state = StateCommand.NeedConnect;
                // The stopwatch is stopped so that no stale relogin fires before the next connect
                // restarts it.
                reloginSw.Stop();
                // Wrapped because an exception from a subscriber here would escape the catch and
                // end the task.
                try { doLinkLostRoutine(); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Процедура перехода к состоянию без линка
        /// </summary>
        private void doLinkLostRoutine()
        {
            // Raises OnGalaxyDisconnected only when the previous state was unknown or connected,
            // so repeated failures raise it once.
            if (!_isConnected.HasValue || _isConnected.Value) OnGalaxyDisconnected?.Invoke(this, new EventArgs());
            // Clears the version, so the next OnGalaxyConnected carries the version from the next
            // login.
            _panelVersion = null;
            _isConnected = false;
        }

        /// <summary>
        /// Процедура перехода к состоянию с линком
        /// </summary>
        private void doLinkOkRoutine()
        {
            // Passes the _panelVersion written by the most recent login.
            if (!_isConnected.HasValue || !_isConnected.Value) OnGalaxyConnected?.Invoke(this, _panelVersion);
            _isConnected = true;
        }

    }
}
