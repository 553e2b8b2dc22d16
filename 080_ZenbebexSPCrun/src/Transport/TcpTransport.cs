using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Zenbebex.SPC.run.Contracts;

namespace Zenbebex.SPC.run.Transport
{
    /// <summary>
    /// TCP stream transport. Each frame starts with a 2-byte little-endian length followed by the
    /// payload.
    /// </summary>
    internal class TcpTransport : TransportBase
    {
        protected class TcpTransportMessage : TransportMessage
        {
            internal Socket Handler { get; private set; }

            /// <summary>
            /// Drops the 2-byte length prefix. For 05 00 + five bytes the result is those five
            /// bytes. A buffer of 2 bytes or fewer is returned as is.
            /// </summary>
            public override List<byte> Data
            {
                get
                {
                    var buffer = base.Data;
                    if (buffer.Count > 2)
                    {
                        var count = BitConverter.ToInt16(buffer.ToArray(), 0);
                        buffer = buffer.Skip(2).Take(count).ToList();
                    }

                    return buffer;
                }
            }

            internal TcpTransportMessage(Socket handler)
                : base(handler.ReceiveBufferSize)
            {
                Handler = handler;
                SourceAddress = handler.RemoteEndPoint;
            }
        }
        
        /// <summary>
        /// Set while an accept is pending so only one BeginAccept is outstanding at a time.
        /// </summary>
        private bool _onAccept;
        private AsyncCallback _callback;

        /// <summary>
        /// Accepted client sockets; the value is true while a receive is pending on that socket.
        /// </summary>
        private readonly ConcurrentDictionary<Socket, bool> _handlers = new ConcurrentDictionary<Socket, bool>();

        internal TcpTransport()
            : base(SocketType.Stream, ProtocolType.Tcp)
        {
        }

        public override void Bind()
        {
            base.Bind();
            // The backlog of 10 limits connections waiting to be accepted.
            Socket.Listen(10);
            beginAccept();
        }

        private void beginAccept()
        {
            if (_onAccept)
            {
                return;
            }

            try
            {
                Socket.BeginAccept(onAccept, null);
                _onAccept = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void onAccept(IAsyncResult result)
        {
            try
            {
                // The callback can fire after the listening socket is closed; EndAccept would then
                // throw.
                if (Socket == null)
                {
                    return;
                }

                var handler = Socket.EndAccept(result);
                _onAccept = false;

                // Receiving starts only once a receive callback has been stored; until then the
                // client is kept with false and started by OnBeginReceive. The client is registered
                // before its first receive, so the reply to its first frame finds it in OnSend.
                var callback = _callback;
                var state = callback != null;
                _handlers.AddOrUpdate(handler, k => state, (k, v) => state);
                beginReceive(callback, handler);

                // Accept the next client only after this one is registered.
                beginAccept();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private bool beginReceive(AsyncCallback callback, Socket handler)
        {
            if (callback == null || handler == null)
            {
                return false;
            }

            var message = new TcpTransportMessage(handler);
            handler.BeginReceive(message.Buffer, 0, message.Buffer.Length, SocketFlags.None, callback, message);

            return true;
        }

        protected override void OnBeginReceive(AsyncCallback callback, TransportMessage message)
        {
            _callback = callback;

            // Starts receiving on clients accepted before the callback was known.
            var receq = _handlers.Where(h => !h.Value).Select(p => p.Key).ToList();
            foreach (var h in receq)
            {
                _handlers[h] = beginReceive(callback, h);
            }
        }

        public override void Close()
        {
            // Every client is shut down before the listener so no receive is left pending on them.
            // A client whose connection is already broken can't be shut down; it is closed all
            // the same and the others follow.
            foreach (var pair in _handlers)
            {
                try { pair.Key.Shutdown(SocketShutdown.Both); }
                catch (SocketException) { }
                pair.Key.Close();
            }

            _handlers.Clear();
            // The pending accept ends with the listener, so the next Bind accepts again.
            _onAccept = false;
            base.Close();
        }

        protected override TransportMessage OnEndReceive(IAsyncResult result)
        {
            var message = (TcpTransportMessage) result.AsyncState;
            try
            {
                message.Count = message.Handler.EndReceive(result);
            }
            catch (SocketException)
            {
                // A client that reset its connection is released and forgotten as a closed one is.
                message.Handler.Close();
                bool removed;
                _handlers.TryRemove(message.Handler, out removed);
                throw;
            }
            // Clear the pending flag only if it is currently true.
            _handlers.TryUpdate(message.Handler, false, false);

            // Zero bytes means the peer closed the connection, so the socket is released and
            // forgotten.
            if (message.Count == 0)
            {
                message.Handler.Shutdown(SocketShutdown.Both);
                message.Handler.Close();

                bool value;
                _handlers.TryRemove(message.Handler, out value);
            }
            else
            {
                // Keeps a receive pending on this client for its next frame.
                beginReceive(_callback, message.Handler);
            }

            return message;
        }

        protected override void OnSend(ITransportMessage message)
        {
            // Sends only to a connected client whose remote end point equals the destination.
            var handler = _handlers.Keys.FirstOrDefault(h => h.RemoteEndPoint.Equals(message.Destination));
            if (handler == null)
            {
                return;
            }

            var buffer = message.Data;
            // Prefixes the length as 2 bytes, so a payload is limited to Int16.MaxValue bytes.
            buffer.InsertRange(0, BitConverter.GetBytes((Int16)buffer.Count));
            handler.Send(buffer.ToArray(), 0, buffer.Count, SocketFlags.None);
        }
    }
}
