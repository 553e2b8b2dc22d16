namespace Zenbebex.SPC.run.Intellect.Objects
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Timers;
    using Contracts;
    using DRAREREX.Misc;
    using Protocol;
    using Protocol.EventReporting;
    using Protocol.ConnectionControl;
    using System.Linq;
    using Transport;
    using Utils;
    using Utils.EventArgs;
    using Action = System.Action;
    using Timer = System.Timers.Timer;

    /// <summary>
    /// Queue entry holding a request, its sender and its endpoint. After the deadline IsPassed
    /// becomes true and the entry is treated as timed out.
    /// </summary>
    internal class CacheItem<TRequest, TSender>                                                         ///Container of request with its sender, endpoint and expiration time
    {
        private readonly DateTime _deadTime;                                                            ///Time of removing item from gate's cache

        internal TSender Sender { get; private set; }                                                   ///<see cref="IntellectObjectBase"/> or <inheritdoc />

        internal EndPoint EndPoint { get; private set; }                                                ///<see cref="IPEndPoint"/> source or destination

        internal TRequest Request { get; private set; }                                                 ///<see cref="EdpRequest{U}"/> or <inheritdoc />

        /// <summary>
        /// Compared with local DateTime.Now, so a change to the system clock shifts every expiry.
        /// </summary>
        internal bool IsPassed => DateTime.Now > _deadTime;                                             ///Flag then <see cref="CacheItem{TRequest,TSender}"/> cache item expired
        internal CacheItem(TSender sender, TRequest request, EndPoint endPoint, DateTime deadTime)
        {
            Sender = sender;
            Request = request;
            EndPoint = endPoint;
            _deadTime = deadTime;
        }
    }
    /// <summary>
    /// Owns one transport and one outstanding command. Unsolicited frames such as polls, setups and
    /// events are held in Extra until they are answered, and outgoing commands wait in Queue.
    /// </summary>
    internal class Gate : IntellectObjectBase                                                           ///Entry point for connecting with equipment, presented by class with <see cref="Panel"/>
    {
        #region fields
        /// <summary>
        /// Default life of a queued command and of an unanswered incoming frame. It is 4 s, while
        /// the checker runs once a second.
        /// </summary>
        private static readonly TimeSpan CACHE_TIME = TimeSpan.FromSeconds(4);                          ///Timeout to delete commands from object's cache
        internal ConcurrentQueue<CacheItem<EdpRequest, IntellectObjectBase>> Queue =                    ///Queue with requests for processing
            new ConcurrentQueue<CacheItem<EdpRequest, IntellectObjectBase>>();


        private readonly Timer _checker;                                                                ///Timer to check cache and process queue then it's need

        /// <summary>
        /// The latest incoming poll, setup or event that still waits for its reply. While it is
        /// set, no queued command is sent.
        /// </summary>
        internal CacheItem<EdpRequest, IntellectObjectBase> Extra;
        internal CacheItem<EdpRequest, IntellectObjectBase> Request;                                    ///Current request for processing

        private ITransport _transport;                                                                  ///Transport layer for processing commands
        private TransportLayer _layer;                                                                  ///Transport layer type

        private IPEndPoint _local;                                                                      ///<see cref="IPEndPoint"/> for binding transport
        /// <summary>
        /// Keyed by remote endpoint. Incoming frames overwrite the entry, and each dequeued command
        /// increments it.
        /// </summary>
        private Dictionary<EndPoint, uint> SequenceNumbers = new Dictionary<EndPoint, uint>();          ///<see cref="Panel"/> sequence numbers

        internal bool IsUdp => _layer == TransportLayer.Udp;

        #endregion

        #region Constructor
        public Gate(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator)
        {
        }

        public Gate(Msg prms) : base(prms)
        {
            // Only this constructor starts the checker. With the other constructor the field stays
            // null, which is why OnDisable checks it.
            _checker = new Timer(1000);
            _checker.Elapsed += onCheckerTick;
            _checker.Enabled = true;
        }

        // The checker, a reply and each new command take the next request one at a time, so none
        // of them overwrites or clears a request that another has just sent.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void onCheckerTick(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // An unanswered incoming frame blocks the queue for at most CACHE_TIME.
            if (Extra != null && Extra.IsPassed)                                                        /// Clear extra if it's obsolete
                Extra = null;

            if (Request != null && Request.IsPassed)                                                    /// Send if <see cref="Request"/> expired and it's passed then set it as null
            {
                // The sender is told about the timeout before the slot is freed, so a late reply
                // no longer matches Request.
                Request.Sender.NoResponse(Request.Request);
                Request = null;
            }

            // Only expired items at the head are removed, because a fresh head stops the loop.
            // Expired items behind it are caught in processNext.
            while (Queue.Any() && Queue.TryPeek(out CacheItem<EdpRequest, IntellectObjectBase> peek) && peek.IsPassed)  /// Send all items in queue's beggining which passed
            {
                Queue.TryDequeue(out CacheItem<EdpRequest, IntellectObjectBase> result);
                result.Sender.NoResponse(result.Request);
            }

            processNext();                                                                              /// Process requests from queue if <see cref="Request"/> is null

        }

        #endregion

        #region Overrided Methods
        /// <summary> <inheritdoc /> </summary>
        protected override void OnDisable()
        {
            if (_checker != null)
                _checker.Stop();

            if (_transport != null)
            {
                _transport.OnReceiveMessage -= transport_OnReceiveMessage;
                _transport.Disable();
            }
            base.OnDisable();
        }


        /// <summary> <inheritdoc /> </summary>
        protected override void UpdateFields(MsgParamsPair prms)
        {
            base.UpdateFields(prms);

            // The transport is rebuilt only when the address, port or layer actually changes.
            if (prms.IsChanged("ip_address") ||
                prms.IsChanged("port") ||
                prms.IsChanged("transport_layer"))
            {
                if (_transport != null)
                {
                    _transport.OnReceiveMessage -= transport_OnReceiveMessage;
                    _transport.Disable();
                }

                _local = new IPEndPoint(prms.New.GetParamAs("ip_address", IPAddress.Parse),
                    prms.New.GetParamAsInt32("port"));
                _layer = (TransportLayer) prms.New.GetParamAsByte("transport_layer");

                if (_layer == TransportLayer.Udp)
                {
                    var panels = GetParent<Root>().FindAllChildren<Panel>(p => ReferenceEquals(p.Gate, this), false);
                    // In UDP the remote endpoint is learned again from incoming traffic, so stored
                    // endpoints are cleared.
                    panels.ForEach(p => p.ResetEndPoint());                                             /// Reset endpoints if there is udp
                }

                _transport = TransportManager.Create(_layer, this);
                _transport.OnReceiveMessage += transport_OnReceiveMessage;

                // The old handler is detached before the new transport is enabled, so no message
                // is handled twice.
                _transport.Enable(_local);
            }
        }

        #endregion

        #region Processing incoming messages
        private bool tryParse<T>(List<byte> data, ref EdpFrame frame) where T : EdpRequest, new()      ///Create request and parse it 
        {
            frame = new T();
            return frame.Parse(data);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool tryParseResponse(List<byte> data, ref EdpFrame frame)
        {
            if (Request != null)
            {
                // A reply is recognised only against the one outstanding request and must carry
                // the same sequence number.
                frame = Request.Request.GetResponse();

                if (frame.Parse(data) && Request.Request.SequenceNumber == frame.SequenceNumber)        /// Parse response and check sequence number
                {
                    lock (SequenceNumbers)
                        SequenceNumbers[Request.EndPoint] = frame.SequenceNumber;
                    
                    // Blocks the receive thread for 300 ms before the next queued command is sent.
                    Thread.Sleep(300);

                    Request = null;
                    processNext();                                                                      /// Send new request from queue if there is any

                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Queue processing
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void processNext()
        {
            // One exchange at a time: a pending reply owed to the panel or an outstanding command
            // both hold the queue.
            if (Extra != null || Request != null)
                return;

            // Expired entries are drained here, so a run of stale commands never blocks the first
            // live one.
            while (Queue.Any() && Queue.TryDequeue(out CacheItem<EdpRequest, IntellectObjectBase> next))
            {
                if (next.IsPassed)                                                                      /// Item in queue might be passed 
                {
                    next.Sender.NoResponse(next.Request);
                    continue;
                }

                Request = next;

                // An endpoint that has not yet sent anything starts from 0.
                lock (SequenceNumbers)
                    SequenceNumbers[next.EndPoint] = (SequenceNumbers.TryGetValue(next.EndPoint, out var sequence) ? sequence : 0) + 1;   /// Если операции идет без ответа их секвенция не прирастает.
                                                                                                        /// Если её не прирашивать в обработчике ответных пакетов то эта операция 
                                                                                                        /// выполняется лишь один раз.
                                                                                                        
                send(next.EndPoint, next.Request);
                // Only one command is in flight at a time.
                break;
            }
        }
        #endregion

        #region Requests processing
        private void transport_OnReceiveMessage(object sender, DataEventArgs<ITransportMessage> e)
        {
            try
            {
                EdpFrame frame = null;

                // Order matters. Poll and setup are tried before event, and anything unmatched is
                // treated as a reply to the current command.
                if (tryParse<PollRequest>(e.Data.Data, ref frame) ||                                    /// Check poll form equipment
                    tryParse<TcpEstablishRequest>(e.Data.Data, ref frame) ||                            /// Check established connection
                    tryParse<EventRequest>(e.Data.Data, ref frame))                                     /// And parse event message by panel
                {
                    // The panel's own sequence is adopted, so the next command continues from it.
                    lock (SequenceNumbers)
                        SequenceNumbers[e.Data.Source] = frame.SequenceNumber;                          /// Store and synchronize sequence numbers

                    Extra = new CacheItem<EdpRequest, IntellectObjectBase>(null, frame as EdpRequest, e.Data.Source, DateTime.Now + CACHE_TIME);  /// Cache item by extra list
                }
                else
                {
                    if(!tryParseResponse(e.Data.Data, ref frame))                                       /// Check reponse message from panel
                        return;
                }

                // When no panel matches, panel is null and the NullReferenceException is swallowed
                // by the empty catch, so the frame is dropped silently.
                var panel = findPanel(e.Data.Source, frame.SourceId);                                   /// Find corresponding panel by endpoint and number
                if (_layer == TransportLayer.Tcp)                                                       /// TCP Connection is reconnecting some time
                    panel.EndPoint = e.Data.Source as IPEndPoint;                                       /// Update source <see cref="IPEndPoint"/> to process new incoming messages
            
                panel.NewMessage(frame);                                                                /// Pass incoming message from equipment to panel
            }
            catch
            {
            }
        }

        /// <summary>
        /// In TCP mode a panel also matches by address alone, because the source port changes on
        /// reconnect.
        /// </summary>
        private Panel findPanel(EndPoint endPoint, uint number)                                         /// Find panel by endpoint and number
        {
            return GetParent<Root>().FindFirstChild<Panel>(
                c => ReferenceEquals(c.Gate, this) &&
                     (c.EndPoint.Equals(endPoint) || (_layer == TransportLayer.Tcp && isSameAddress(c.EndPoint, endPoint))) &&
                     c.Number == number, false);
        }

        private static bool isSameAddress(EndPoint first, EndPoint second)                             /// Compare addresses ignoring ports, TCP source port changes on reconnect
        {
            var a = first as IPEndPoint;
            var b = second as IPEndPoint;
            if (a == null || b == null)
                return false;

            var addressA = a.Address.IsIPv4MappedToIPv6 ? a.Address.MapToIPv4() : a.Address;
            var addressB = b.Address.IsIPv4MappedToIPv6 ? b.Address.MapToIPv4() : b.Address;
            return addressA.Equals(addressB);
        }
        #endregion

        #region Sending requests
        internal void SendTo(IntellectObjectBase sender, EndPoint endPoint, EdpRequest frame, TimeSpan? timeout = null)
        {
            // Every outgoing command is stamped with the root's configured number as its source
            // id.
            frame.SourceId = (uint)GetParent<Root>().DrarerexParams.GetParamAsInt32("number");
            
            // With no timeout given, a command that cannot be sent within 4 s of queuing is
            // reported as NoResponse.
            Queue.Enqueue(new CacheItem<EdpRequest, IntellectObjectBase>(sender, frame, endPoint, DateTime.Now + (timeout ?? CACHE_TIME)));  /// Add request to queue with its expiration time
            
            processNext();                                                                              /// Check queue in case of empty <see cref="Extra"/> or<see cref="Request"/>.
        }
        
        internal void SendTo(EndPoint endPoint, EdpResponse frame)
        {
            frame.SourceId = (uint)GetParent<Root>().DrarerexParams.GetParamAsInt32("number");              /// Add current object id to packet

            // A reply is sent only while the frame it answers is still held for the same endpoint.
            // Otherwise it is dropped, for example after Extra has expired.
            if (Extra != null && endPoint.Equals(Extra.EndPoint))
            {                                                                                            
                // A reply reuses the request's sequence number instead of the stored counter.
                send(endPoint, frame, frame.Request.SequenceNumber);                                    /// Send with sequence number of the answered request
                Extra = null;                                                                           /// Clear Extra
            }
        }

        private void send(EndPoint destination, EdpFrame frame, uint sequenceNumber = 0)
        {
            lock (SequenceNumbers)
            {
                // A value of 0 means use the stored per-endpoint number. The lock also serialises
                // the transport sends.
                frame.SequenceNumber = sequenceNumber == 0 ? SequenceNumbers[destination] : sequenceNumber; /// Get sequence number

                _transport.Send(TransportBase.CreateMessage(_local, destination, frame.GetBytes()));   /// Sending request
            }
        }
        #endregion

    }
}
