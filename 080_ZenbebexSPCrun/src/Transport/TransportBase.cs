/*
 * Common socket transport that is driven by a state object. Enable stores the local end point and
 * asks the current state to start. From the disabled state, that runs Init, then Bind, then
 * BeginReceive. Receive completions are routed through the current state back into OnReceive,
 * which lets the subclass finish the read and then raises OnReceiveMessage. Send, Disable and
 * receive handling all go through State, so the same call acts differently when the transport is
 * enabled, disabled or failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Zenbebex.SPC.run.Contracts;
using Zenbebex.SPC.run.Contracts.States;
using Zenbebex.SPC.run.Properties;
using Zenbebex.SPC.run.States;
using Zenbebex.SPC.run.Utils;
using Zenbebex.SPC.run.Utils.EventArgs;

namespace Zenbebex.SPC.run.Transport
{
    internal abstract class TransportBase : ITransport, ITransportStateContext
    {
        /// <summary>
        /// Holds a receive buffer or an outgoing payload together with its end points.
        /// </summary>
        protected class TransportMessage : ITransportMessage
        {
            private const int DEFAULT_SIZE = 1024;
            /// <summary>
            /// Buffer is the capacity, and Count is how many bytes are valid. For received
            /// messages, Count is set after the read ends.
            /// </summary>
            protected internal byte[] Buffer;
            protected internal int Count;

            /// <summary>
            /// Starts as a non-null any-address end point because UDP passes this field by ref to
            /// BeginReceiveFrom. The sender's address is written into it there.
            /// </summary>
            protected internal EndPoint SourceAddress = new IPEndPoint(IPAddress.Any, 0);
            protected internal EndPoint DestinationAddress = new IPEndPoint(IPAddress.Any, 0);

            public EndPoint Source { get { return SourceAddress; } }
            public EndPoint Destination { get { return DestinationAddress; } }
            /// <summary>
            /// Returns a new list of the first Count bytes. With Buffer 1024 long and Count 3, Data
            /// has 3 items.
            /// </summary>
            public virtual List<byte> Data { get { return Buffer.Take(Count).ToList(); } }

            /// <summary>
            /// Math.Max turns a negative size into an empty buffer rather than an exception.
            /// </summary>
            protected internal TransportMessage(int size = DEFAULT_SIZE)
            {
                // set size of buffer for receive
                Buffer = new byte[Math.Max(size,0)];
            }

            /// <summary>
            /// Builds an outgoing message in which every byte counts, so Count equals the data
            /// length.
            /// </summary>
            protected internal TransportMessage(IEnumerable<byte> data)
            {
                Buffer = data.ToArray();
                Count = Buffer.Length;
            }
        }

        private readonly SocketType _type;
        private readonly ProtocolType _protocol;
        private ITransportState _state;

        public IPEndPoint Address { get; set; }
        protected Socket Socket { get; private set; }

        /// <summary>
        /// The initial DisabledState is assigned before any handler exists, so its Notify reports
        /// nothing.
        /// </summary>
        internal TransportBase(SocketType type, ProtocolType protocol)
        {
            _type = type;
            _protocol = protocol;

            // set disable state for init
            State = new DisabledState(this);
        }

        /// <summary>
        /// Returns this so that a freshly constructed transport can get its handler in the same
        /// expression.
        /// </summary>
        internal TransportBase SetHandler(IStateChangeHandler handler)
        {
            Handler = handler;
            return this;
        }

        public void Enable(IPEndPoint local)
        {
            // Address must be set before the state runs Init, which reads its AddressFamily.
            Address = local;
            State.OnEnableHandle();
        }

        public void Disable()
        {
            State.OnDisableHandle();
        }

        protected abstract void OnBeginReceive(AsyncCallback callback,TransportMessage message);
        protected abstract TransportMessage OnEndReceive(IAsyncResult result);
        protected abstract void OnSend(ITransportMessage message);
        public event DataEventHandler<ITransportMessage> OnReceiveMessage;

        public void Send(ITransportMessage message)
        {
            State.OnSendHandle(message);
        }

        /// <summary>
        /// Null until SetHandler is called. In that case state changes are not reported.
        /// </summary>
        public IStateChangeHandler Handler { get; private set; }

        public ITransportState State
        {
            get { return _state; }
            set
            {
                // Only a different state object triggers Notify. Each transition creates a new
                // state instance, so every transition is reported, but reassigning the same
                // instance is not.
                var notify = _state != value;
                _state = value;
                if (notify)
                {
                    _state.Notify();
                }
            }
        }

        /// <summary>
        /// Must run before Bind, BeginReceive, Close or a send, because all of them use Socket.
        /// </summary>
        public void Init()
        {
            Socket = new Socket(Address.AddressFamily, _type, _protocol);
        }

        /// <summary>
        /// Virtual so that a subclass can add work after binding.
        /// </summary>
        public virtual void Bind()
        {
            Socket.Bind(Address);
        }

        public void BeginReceive()
        {
            // The buffer is sized by the socket's receive buffer size.
            var message = new TransportMessage(Socket.ReceiveBufferSize);
            // The callback looks up State only when the receive completes, so a receive that was
            // started while enabled but finishes after Disable is handled by the disabled state.
            OnBeginReceive(r => State.OnReceiveHandle(r), message);
        }

        public void OnReceive(IAsyncResult result)
        {
            var message = OnEndReceive(result);
            // Raises OnReceiveMessage on the thread that completed the receive. With no
            // subscribers, nothing happens.
            this.Call(OnReceiveMessage, message);
        }

        public virtual void Close()
        {
            Socket.Close();
        }

        public void BeginSend(ITransportMessage message)
        {
            OnSend(message); 
        }

        /// <summary>
        /// Builds an outgoing message for Send with both end points set.
        /// </summary>
        internal static ITransportMessage CreateMessage(EndPoint source, EndPoint destination, List<byte> data)
        {
            return new TransportMessage(data)
            {
                SourceAddress = source,
                DestinationAddress = destination
            };
        }
    }
}
