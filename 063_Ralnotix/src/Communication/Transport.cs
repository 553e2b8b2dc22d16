/*
 * Carries request/reply exchanges and unsolicited events over one Connection to a panel. Callers
 * run ConnectAsync, then HandshakeAsync, and keep RunAsync looping, since it is the only reader
 * and so the only thing that delivers replies to waiting requests. CmdAsync, ReadAsync and
 * WriteAsync all go through executeAsync, which tags each message with a reference number from 0
 * to 49 and waits in _requests for the packet carrying that number. An incoming packet that
 * matches no waiting request and has a number of 50 or more goes to the event callback, and its
 * reply is sent back under the same number.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Handles an unsolicited packet; returning null means no reply is sent.
    /// </summary>
    internal delegate RalnotixMsg ProcessEventDelegate(Packet packet);

    internal sealed class Transport : IDisposable
    {
        private readonly Connection _connection;
        private readonly log4net.ILog _log;
        /// <summary>
        /// Guards Dispose so the disconnect sequence runs at most once.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Set only at the end of the handshake; Dispose sends DCN only when it is true.
        /// </summary>
        private bool _sessionEstablished;
        /// <summary>
        /// Last reference number handed out; it starts at 0, so the first request uses 1.
        /// </summary>
        private byte _refNum;

        internal bool IsAlive => _connection.IsAlive;
        internal EndPoint EndPoint => _connection.EndPoint;

        /// <summary>
        /// Pending requests keyed by reference number; RunAsync completes them, and executeAsync
        /// adds and removes its own entry.
        /// </summary>
        ConcurrentDictionary<byte, TaskCompletionSource<Packet>> _requests = new ConcurrentDictionary<byte, TaskCompletionSource<Packet>>();

        public Transport(IPEndPoint endPoint)
        {
            _log = log4net.LogManager.GetLogger(typeof(Transport));
            _connection = new Connection(endPoint);
        }

        internal async Task ConnectAsync(CancellationToken token)
        {
            // Cancelling the token disposes the connection while it is still opening.
            using(token.Register(_connection.Dispose))
                await _connection.OpenAsync();
            _log.Info(string.Format("{0} transport connection established", _connection.EndPoint));
        }

        /// <summary>
        /// Order matters: RID is read and the access code and LCL are sent before encryption is
        /// enabled with the RID value, so only later packets are encrypted.
        /// </summary>
        internal async Task HandshakeAsync(int accessCode, CancellationToken token)
        {
            ushort rid = await ReadAsync<ushort>("RID");
            await WriteAsync("RMT", accessCode);
            await CmdAsync("LCL");
            _connection.EncryptPacketsWith(rid);
            _log.Info(string.Format("{0} transport encryption enabled", _connection.EndPoint));           
            _sessionEstablished = true;
        }

        internal async Task RunAsync(ProcessEventDelegate processEvent, CancellationToken token)
        {
            _log.Debug(string.Format("{0} transport task started", _connection.EndPoint));
            // Cancelling the token disposes the transport; the loop then ends at the cancellation
            // check or when a read fails after the connection is gone.
            using(token.Register(Dispose))
            while(true)
            {
                token.ThrowIfCancellationRequested();

                try
                {
                    var packet = await _connection.ReadAsync();
                    _log.Debug(string.Format("{0} transport received {1}", _connection.EndPoint, packet));

                    TaskCompletionSource<Packet> request;
                    // A packet that completes a waiting request is consumed here; TrySetResult is
                    // false if that request already timed out or was cancelled, and the packet
                    // then falls through.
                    if(_requests.TryGetValue(packet.RefNum, out request) && request.TrySetResult(packet))
                        continue;
                    // Numbers 50 and up lie outside the 0–49 request range, so only those go to
                    // the event callback; anything else unmatched is only logged.
                    if(packet.RefNum >= 50 && processEvent != null)
                    {
                        var replyMsg = processEvent(packet); 
                        if(replyMsg != null)
                        {
                            packet = new Packet(packet.RefNum, replyMsg);
                            await _connection.WriteAsync(packet);
                            _log.Debug(string.Format("{0} transport replied {1}", _connection.EndPoint, packet));
                        }
                    }
                    else
                        _log.Warn(string.Format("{0} transport unhandled {1}", _connection.EndPoint, packet));
                }
                catch(Exception ex) when(_connection.IsAlive)
                {
                    _log.Error(string.Format("{0} transport error: {1}", _connection.EndPoint, ex.Message), ex);
                }
            }
        }

        async Task<RalnotixMsg> executeAsync(RalnotixMsg ralnotixMsg)
        {
            if(!_connection.IsAlive)
           {
                _log.Debug(string.Format("{0} transport execute failed: no connection", _connection.EndPoint));
                throw new Exception(run.Properties.Resources.ErrorNoConnection);
            }

            var packet = new Packet(getNextRef(), ralnotixMsg);

            // If the number is still pending after wrapping around, the older request is cancelled
            // and replaced.
            var request = _requests.AddOrUpdate(
                packet.RefNum,
                r => new TaskCompletionSource<Packet>(),
                (r, old) => { _log.Warn(string.Format("{0} transport request cancelled {1}", _connection.EndPoint, packet)); old.TrySetCanceled(); return new TaskCompletionSource<Packet>(); });
            try
            {
                // After 15 seconds the request fails with TimeoutException, and the catch below
                // then disposes the connection.
                using(var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15)))
                using(cts.Token.Register(() => request.TrySetException(new TimeoutException(run.Properties.Resources.ErrorDeviceNotResponding))))
                {
                 
                    await _connection.WriteAsync(packet);                    
                    _log.Debug(string.Format("{0} transport sent {1}", _connection.EndPoint, packet));
                    // If the connection's Alive task finishes before the reply, it is awaited
                    // first so its outcome surfaces before the reply is read.
                    if(await Task.WhenAny(request.Task, _connection.Alive) == _connection.Alive)
                       await _connection.Alive;
                    return (await request.Task).Body;
                }
            }
            catch(Exception ex)
            {
                _log.Error(string.Format("{0} transport request failed {1}", _connection.EndPoint, packet), ex);
                request.TrySetException(ex);
                if(ex is TimeoutException)
                    _connection.Dispose();
                throw;
            }
            finally
            {
                // Runs on every path, freeing the reference number for reuse.
                _requests.TryRemove(packet.RefNum, out request);
            }
        }

        internal async Task CmdAsync(string cmd)
        {
            var request = new RalnotixMsg(cmd);
            var reply = await executeAsync(request);
            // Any reply other than ACK is raised as an error carrying the reply command.
            if(reply.Cmd != "ACK")
                throw new RalnotixException(reply.Cmd);
        }

        internal async Task<T> ReadAsync<T>(string cmd, object parm = null)
        {
            // The query is the command, the optional parameter and a trailing question mark; with
            // no parameter, "RID" becomes "RID?".
            var request = new RalnotixMsg(string.Format("{0}{1}?", cmd, parm));
            var reply = await executeAsync(request);
            if(Protocol.ResultCode.IsError(reply.Cmd))
                throw new RalnotixException(reply.Cmd);
            return reply.GetValue<T>();
        }

        internal async Task WriteAsync(string cmd, object value)
        {
            var request = new RalnotixMsg(cmd, value);
            var reply = await executeAsync(request);
            if(reply.Cmd != "ACK")
                throw new RalnotixException(reply.Cmd);
        }

        private byte getNextRef()
        {
            // Cycles 1, 2, …, 49, 0, 1, …, so request numbers stay below 50 and never overlap
            // event numbers.
            _refNum = _refNum == 49 ? (byte)0 : (byte)(_refNum + 1);
            return _refNum;
        }

        public void Dispose()
        {
            if(_isDisposed)
                return;
            _isDisposed = true;
            try
            {
                // DCN is sent only on a live, established session and is followed by a 5-second
                // pause; if this fails, the error is logged and the connection is still disposed.
                if(_connection.IsAlive && _sessionEstablished)
                {
                    _log.Info(string.Format("{0} transport disconnecting", _connection.EndPoint));
                    CmdAsync("DCN").GetAwaiter().GetResult();
                    _log.Debug(string.Format("{0} transport disconnection 5 second delay", _connection.EndPoint));
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                }
            }
            catch(Exception ex)
            {
                _log.Error(string.Format("{0} transport disconnect failed {1}: {2}", _connection.EndPoint, ex.GetType().Name, ex.Message), ex);
            }
            finally
            {
                _connection.Dispose();
                GC.SuppressFinalize(this);
            }
        }
    }
}
