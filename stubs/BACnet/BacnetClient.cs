// Stand-in BACnet stack (see BacnetTypes.cs): BACnet/IP over UDP (BVLC, NPDU, APDU without
// segmentation) with the services the parts use: Who-Is/I-Am, ReadProperty, ReadPropertyMultiple,
// WriteProperty, SubscribeCOV(Property) and COV notifications, as client and as server.
// It runs on the loopback network only: a transport binds to 127.0.0.1 unless given a local
// address, and every broadcast goes to the loopback broadcast 127.255.255.255 on its port.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace System.IO.BACnet
{
    public interface IBacnetTransport : IDisposable
    {
        int MaxInfoFrames { get; set; }
        event Action<byte[], BacnetAddress> MessageReceived;
        void Start();
        void Send(byte[] npdu, BacnetAddress to);
        BacnetAddress GetBroadcastAddress();
    }

    public class BacnetIpUdpProtocolTransport : IBacnetTransport
    {
        static readonly IPAddress LoopbackBroadcast = IPAddress.Parse("127.255.255.255");
        readonly int _port;
        readonly bool _exclusive;
        readonly IPAddress _local;
        readonly List<Socket> _sockets = new List<Socket>();
        Socket _unicast;
        volatile bool _disposed;

        public event Action<byte[], BacnetAddress> MessageReceived;
        public int MaxInfoFrames { get; set; }
        public int SharedPort { get { return _port; } }

        /// <summary>Shared mode (the default): requests go out from a port of their own, the shared port
        /// only listens; exclusive mode sends and listens on the port itself.</summary>
        public BacnetIpUdpProtocolTransport(int port, bool useExclusivePort = false, bool dontFragment = false, int maxPayload = 1472, string localEndpointIp = "")
        {
            _port = port;
            _exclusive = useExclusivePort;
            _local = string.IsNullOrEmpty(localEndpointIp) ? IPAddress.Loopback : IPAddress.Parse(localEndpointIp);
            MaxInfoFrames = 0xFF;
        }

        public void Start()
        {
            _unicast = open(new IPEndPoint(_local, _exclusive ? _port : 0), false);
            if (!_exclusive) open(new IPEndPoint(_local, _port), true);
            open(new IPEndPoint(LoopbackBroadcast, _port), true);
        }

        Socket open(IPEndPoint endPoint, bool shared)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            if (shared) socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.EnableBroadcast = true;
            try { socket.Bind(endPoint); }
            catch { socket.Close(); Dispose(); throw; }
            _sockets.Add(socket);
            new Thread(() => receive(socket)) { IsBackground = true, Name = "BACnet " + endPoint }.Start();
            return socket;
        }

        void receive(Socket socket)
        {
            var buffer = new byte[65536];
            while (!_disposed)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try { length = socket.ReceiveFrom(buffer, ref from); }
                catch (Exception) { continue; }
                // BVLC: original unicast (0x0A) or broadcast (0x0B) NPDU
                if (length < 6 || buffer[0] != 0x81 || buffer[1] != 0x0A && buffer[1] != 0x0B) continue;
                var ep = (IPEndPoint)from;
                var handler = MessageReceived;
                if (handler != null)
                    handler(Writer.Sub(buffer, 4, length - 4), new BacnetAddress(BacnetAddressTypes.IP, ep.Address + ":" + ep.Port));
            }
        }

        public void Send(byte[] npdu, BacnetAddress to)
        {
            bool broadcast = to.net == 0xFFFF;
            var endPoint = broadcast ? new IPEndPoint(LoopbackBroadcast, to.EndPoint.Port) : to.EndPoint;
            int length = npdu.Length + 4;
            var frame = new byte[] { 0x81, (byte)(broadcast ? 0x0B : 0x0A), (byte)(length >> 8), (byte)length }.Concat(npdu).ToArray();
            _unicast.SendTo(frame, endPoint);
        }

        public BacnetAddress GetBroadcastAddress()
        {
            return new BacnetAddress(BacnetAddressTypes.IP, LoopbackBroadcast + ":" + _port, 0xFFFF);
        }

        public void Dispose()
        {
            _disposed = true;
            foreach (var socket in _sockets) socket.Close();
            _sockets.Clear();
        }
    }

    public class BacnetClient : IDisposable
    {
        /// <summary>What a response would be segmented with; this stack sends every reply in one frame.</summary>
        public class Segmentation
        {
            public EncodeBuffer buffer;
            public byte sequence_number;
            public byte window_size;
            public byte max_segments;
        }

        public delegate void WhoIsHandler(BacnetClient sender, BacnetAddress adr, int lowLimit, int highLimit);
        public delegate void IamHandler(BacnetClient sender, BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId);
        public delegate void ReadPropertyRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments);
        public delegate void ReadPropertyMultipleRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments);
        public delegate void WritePropertyRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyValue value, BacnetMaxSegments maxSegments);
        public delegate void COVNotificationHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool needConfirm, ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments);
        public delegate void SubscribeCOVRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier, bool cancellationRequest, bool issueConfirmedNotifications, uint lifetime, BacnetMaxSegments maxSegments);
        public delegate void SubscribeCOVPropertyRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier, BacnetPropertyReference monitoredProperty, bool cancellationRequest, bool issueConfirmedNotifications, uint lifetime, float covIncrement, BacnetMaxSegments maxSegments);

        public event WhoIsHandler OnWhoIs;
        public event IamHandler OnIam;
        public event ReadPropertyRequestHandler OnReadPropertyRequest;
        public event ReadPropertyMultipleRequestHandler OnReadPropertyMultipleRequest;
        public event WritePropertyRequestHandler OnWritePropertyRequest;
        public event COVNotificationHandler OnCOVNotification;
        public event SubscribeCOVRequestHandler OnSubscribeCOV;
        public event SubscribeCOVPropertyRequestHandler OnSubscribeCOVProperty;

        public IBacnetTransport Transport { get; private set; }
        public int Timeout { get; set; }
        public int Retries { get; set; }
        public int TransmitTimeout { get; set; }
        public byte ProposedWindowSize { get; set; }
        public BacnetMaxSegments MaxSegments { get; set; }
        public uint WritePriority { get; set; }

        class Pending
        {
            public BacnetAddress Address;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public Reader Ack;
            public string Error;
        }

        readonly object _lock = new object();
        readonly Dictionary<byte, Pending> _pending = new Dictionary<byte, Pending>();
        byte _invokeId;
        // incoming requests are handled one by one, in order, off the receiving thread, so a
        // handler may itself wait for a reply
        readonly BlockingCollection<Action> _incoming = new BlockingCollection<Action>();

        public BacnetClient(int port = 0xBAC0, int timeout = 1000, int retries = 3)
            : this(new BacnetIpUdpProtocolTransport(port), timeout, retries) { }

        public BacnetClient(IBacnetTransport transport, int timeout = 1000, int retries = 3)
        {
            Transport = transport;
            Timeout = timeout;
            Retries = retries;
            TransmitTimeout = 30000;
            ProposedWindowSize = 10;
        }

        public void Start()
        {
            Transport.MessageReceived += onReceive;
            Transport.Start();
            new Thread(() => { foreach (var handle in _incoming.GetConsumingEnumerable()) handle(); }) { IsBackground = true, Name = "BACnet requests" }.Start();
        }

        public void Dispose()
        {
            Transport.MessageReceived -= onReceive;
            Transport.Dispose();
            _incoming.CompleteAdding();
        }

        #region sending

        void send(BacnetAddress to, Writer apdu, bool expectingReply)
        {
            var npdu = new Writer();
            npdu.Byte(1);
            if (to.net == 0xFFFF)
            {
                npdu.Byte(0x20 | (expectingReply ? 4 : 0));
                npdu.Bytes(new byte[] { 0xFF, 0xFF, 0, 0xFF }); // DNET all networks, no DADR, hop count
            }
            else
                npdu.Byte(expectingReply ? 4 : 0);
            npdu.Bytes(apdu.ToArray());
            Transport.Send(npdu.ToArray(), to);
        }

        void unconfirmed(BacnetAddress to, BacnetUnconfirmedServices service, Writer data)
        {
            var apdu = new Writer();
            apdu.Byte(0x10);
            apdu.Byte((byte)service);
            apdu.Bytes(data.ToArray());
            send(to ?? Transport.GetBroadcastAddress(), apdu, false);
        }

        /// <summary>Sends a confirmed request (Retries times, Timeout ms each); the acknowledgement's
        /// data, or null after the last timeout; an error, reject or abort throws.</summary>
        Reader request(BacnetAddress to, byte invokeId, BacnetConfirmedServices service, Writer data)
        {
            var pending = new Pending { Address = to };
            lock (_lock)
            {
                if (invokeId == 0)
                    do invokeId = unchecked(++_invokeId); while (invokeId == 0 || _pending.ContainsKey(invokeId));
                _pending[invokeId] = pending;
            }
            try
            {
                var apdu = new Writer();
                apdu.Byte(MaxSegments != BacnetMaxSegments.MAX_SEG0 ? 0x02 : 0);
                apdu.Byte((byte)MaxSegments | 0x05); // up to 1476 bytes accepted
                apdu.Byte(invokeId);
                apdu.Byte((byte)service);
                apdu.Bytes(data.ToArray());
                for (int i = 0; i < Math.Max(1, Retries); i++)
                {
                    send(to, apdu, true);
                    if (pending.Done.Wait(Timeout))
                    {
                        if (pending.Error != null)
                            throw new Exception("Error from device: " + pending.Error);
                        return pending.Ack;
                    }
                }
                return null;
            }
            finally
            {
                lock (_lock) _pending.Remove(invokeId);
            }
        }

        #endregion

        #region client services

        public void WhoIs(int lowLimit = -1, int highLimit = -1, BacnetAddress receiver = null)
        {
            var w = new Writer();
            if (lowLimit >= 0 && highLimit >= 0)
            {
                w.Ctx(0, (uint)lowLimit);
                w.Ctx(1, (uint)highLimit);
            }
            unconfirmed(receiver, BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_WHO_IS, w);
        }

        public void Iam(uint deviceId, BacnetSegmentations segmentation = BacnetSegmentations.SEGMENTATION_BOTH, BacnetAddress receiver = null)
        {
            var w = new Writer();
            w.App(new BacnetValue(new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId)));
            w.App(new BacnetValue(1476u));
            w.AppEnum((uint)segmentation);
            w.App(new BacnetValue(0u)); // vendor id
            unconfirmed(receiver, BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_I_AM, w);
        }

        public bool ReadPropertyRequest(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, out IList<BacnetValue> valueList, byte invokeId = 0, uint arrayIndex = uint.MaxValue)
        {
            var w = new Writer();
            w.CtxObjectId(0, objectId);
            w.Ctx(1, (uint)propertyId);
            if (arrayIndex != uint.MaxValue) w.Ctx(2, arrayIndex);
            var r = request(adr, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, w);
            valueList = null;
            if (r == null) return false;
            r.CtxObjectId(0);
            r.Ctx(1);
            if (r.IsCtx(2)) r.Ctx(2);
            valueList = r.Values(3);
            return true;
        }

        public bool ReadPropertyMultipleRequest(BacnetAddress address, BacnetObjectId objectId, IList<BacnetPropertyReference> propertyIdAndArrayIndex, out IList<BacnetReadAccessResult> values, byte invokeId = 0)
        {
            var w = new Writer();
            writeSpecifications(w, new[] { new BacnetReadAccessSpecification(objectId, propertyIdAndArrayIndex) });
            var r = request(address, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, w);
            values = r == null ? null : readResults(r);
            return r != null;
        }

        public bool WritePropertyRequest(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, IEnumerable<BacnetValue> valueList, byte invokeId = 0)
        {
            var w = new Writer();
            w.CtxObjectId(0, objectId);
            w.Ctx(1, (uint)propertyId);
            w.Values(3, valueList);
            if (WritePriority != 0) w.Ctx(4, WritePriority);
            return request(adr, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, w) != null;
        }

        public bool SubscribeCOVRequest(BacnetAddress adr, BacnetObjectId objectId, uint subscribeId, bool cancel, bool issueConfirmedNotifications, uint lifetime, byte invokeId = 0)
        {
            var w = new Writer();
            w.Ctx(0, subscribeId);
            w.CtxObjectId(1, objectId);
            if (!cancel)
            {
                w.CtxBool(2, issueConfirmedNotifications);
                w.Ctx(3, lifetime);
            }
            return request(adr, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, w) != null;
        }

        /// <summary>COV notification to a subscriber; a confirmed one waits for its acknowledgement.</summary>
        public bool Notify(BacnetAddress adr, uint subscriberProcessIdentifier, uint initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool issueConfirmedNotifications, IList<BacnetPropertyValue> values)
        {
            var w = new Writer();
            w.Ctx(0, subscriberProcessIdentifier);
            w.CtxObjectId(1, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, initiatingDeviceIdentifier));
            w.CtxObjectId(2, monitoredObjectIdentifier);
            w.Ctx(3, timeRemaining);
            w.Open(4);
            foreach (var v in values)
            {
                w.Ctx(0, v.property.propertyIdentifier);
                if (v.property.propertyArrayIndex != uint.MaxValue) w.Ctx(1, v.property.propertyArrayIndex);
                w.Values(2, v.value);
                if (v.priority != 0) w.Ctx(3, v.priority);
            }
            w.Close(4);
            if (issueConfirmedNotifications)
                return request(adr, 0, BacnetConfirmedServices.SERVICE_CONFIRMED_COV_NOTIFICATION, w) != null;
            unconfirmed(adr, BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_COV_NOTIFICATION, w);
            return true;
        }

        #endregion

        #region server responses

        public Segmentation GetSegmentBuffer(BacnetMaxSegments maxSegments)
        {
            if (maxSegments == BacnetMaxSegments.MAX_SEG0) return null;
            return new Segmentation { buffer = new EncodeBuffer(), max_segments = (byte)maxSegments, window_size = ProposedWindowSize };
        }

        /// <summary>All frames are handed to the socket at once.</summary>
        public bool WaitForAllTransmits(int timeout) { return true; }

        /// <summary>No segmented replies are sent, so no segment is ever acknowledged.</summary>
        public bool WaitForSegmentAck(BacnetAddress adr, byte invokeId, Segmentation segmentation, int timeout) { return false; }

        Writer ack(byte type, byte invokeId, BacnetConfirmedServices service)
        {
            var w = new Writer();
            w.Byte(type);
            w.Byte(invokeId);
            w.Byte((byte)service);
            return w;
        }

        public void SimpleAckResponse(BacnetAddress adr, BacnetConfirmedServices service, byte invokeId)
        {
            send(adr, ack(0x20, invokeId, service), false);
        }

        public void ErrorResponse(BacnetAddress adr, BacnetConfirmedServices service, byte invokeId, BacnetErrorClasses errorClass, BacnetErrorCodes errorCode)
        {
            var w = ack(0x50, invokeId, service);
            w.AppEnum((uint)errorClass);
            w.AppEnum((uint)errorCode);
            send(adr, w, false);
        }

        public void ReadPropertyResponse(BacnetAddress adr, byte invokeId, Segmentation segmentation, BacnetObjectId objectId, BacnetPropertyReference property, IEnumerable<BacnetValue> value)
        {
            var w = ack(0x30, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            w.CtxObjectId(0, objectId);
            w.Ctx(1, property.propertyIdentifier);
            if (property.propertyArrayIndex != uint.MaxValue) w.Ctx(2, property.propertyArrayIndex);
            w.Values(3, value);
            sendComplexAck(adr, segmentation, w);
        }

        public void ReadPropertyMultipleResponse(BacnetAddress adr, byte invokeId, Segmentation segmentation, IList<BacnetReadAccessResult> values)
        {
            var w = ack(0x30, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE);
            foreach (var result in values)
            {
                w.CtxObjectId(0, result.objectIdentifier);
                w.Open(1);
                foreach (var v in result.values)
                {
                    w.Ctx(2, v.property.propertyIdentifier);
                    if (v.property.propertyArrayIndex != uint.MaxValue) w.Ctx(3, v.property.propertyArrayIndex);
                    if (v.value.Count == 1 && v.value[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR)
                    {
                        var error = (BacnetError)v.value[0].Value;
                        w.Open(5);
                        w.AppEnum((uint)error.error_class);
                        w.AppEnum((uint)error.error_code);
                        w.Close(5);
                    }
                    else
                        w.Values(4, v.value);
                }
                w.Close(1);
            }
            sendComplexAck(adr, segmentation, w);
        }

        void sendComplexAck(BacnetAddress adr, Segmentation segmentation, Writer w)
        {
            send(adr, w, false);
            if (segmentation != null) segmentation.buffer.result = Serialize.EncodeResult.Good;
        }

        #endregion

        #region receiving

        void onReceive(byte[] npdu, BacnetAddress from)
        {
            try
            {
                if (npdu[0] != 1 || (npdu[1] & 0x80) != 0) return; // not BACnet 1 or a network layer message
                int p = 2;
                byte control = npdu[1];
                if ((control & 0x20) != 0) { p += 2; p += npdu[p] + 1; }
                if ((control & 0x08) != 0) { p += 2; p += npdu[p] + 1; }
                if ((control & 0x20) != 0) p++;
                byte type = (byte)(npdu[p] & 0xF0);
                switch (type)
                {
                    case 0x00:
                        if ((npdu[p] & 0x08) != 0) return; // segmented request: not taken
                        var maxSegments = (BacnetMaxSegments)(npdu[p + 1] & 0x70);
                        byte invokeId = npdu[p + 2];
                        var service = (BacnetConfirmedServices)npdu[p + 3];
                        var data = new Reader(npdu, p + 4, npdu.Length);
                        post(() => confirmed(from, invokeId, service, maxSegments, data));
                        break;
                    case 0x10:
                        var uservice = (BacnetUnconfirmedServices)npdu[p + 1];
                        var udata = new Reader(npdu, p + 2, npdu.Length);
                        post(() => unconfirmed(from, uservice, udata));
                        break;
                    case 0x20: complete(from, npdu[p + 1], new Reader(npdu, npdu.Length, npdu.Length), null); break;
                    case 0x30:
                        if ((npdu[p] & 0x08) != 0) { complete(from, npdu[p + 1], null, "segmented reply not supported"); break; }
                        complete(from, npdu[p + 1], new Reader(npdu, p + 3, npdu.Length), null);
                        break;
                    case 0x50:
                        var r = new Reader(npdu, p + 3, npdu.Length);
                        var errorClass = (BacnetErrorClasses)(uint)r.App().Value;
                        var errorCode = (BacnetErrorCodes)(uint)r.App().Value;
                        complete(from, npdu[p + 1], null, errorClass + " - " + errorCode);
                        break;
                    case 0x60: complete(from, npdu[p + 1], null, "reject, reason " + npdu[p + 2]); break;
                    case 0x70: complete(from, npdu[p + 1], null, "abort, reason " + npdu[p + 2]); break;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Trace.WriteLine("BACnet: dropped a frame from " + from + ": " + ex.Message);
            }
        }

        void post(Action handle)
        {
            try { _incoming.Add(handle); } catch (InvalidOperationException) { } // disposed
        }

        void complete(BacnetAddress from, byte invokeId, Reader ack, string error)
        {
            lock (_lock)
            {
                Pending pending;
                // a device in shared mode answers from a port of its own: the IP must match
                if (!_pending.TryGetValue(invokeId, out pending) || !pending.Address.adr.Take(4).SequenceEqual(from.adr.Take(4))) return;
                pending.Ack = ack;
                pending.Error = error;
                pending.Done.Set();
            }
        }

        void unconfirmed(BacnetAddress from, BacnetUnconfirmedServices service, Reader r)
        {
            try
            {
                switch (service)
                {
                    case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_WHO_IS:
                        int low = -1, high = -1;
                        if (r.IsCtx(0)) { low = (int)r.Ctx(0); high = (int)r.Ctx(1); }
                        if (OnWhoIs != null) OnWhoIs(this, from, low, high);
                        break;
                    case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_I_AM:
                        var device = (BacnetObjectId)r.App().Value;
                        uint maxApdu = (uint)r.App().Value;
                        var segmentation = (BacnetSegmentations)(uint)r.App().Value;
                        uint vendor = (uint)r.App().Value;
                        if (OnIam != null) OnIam(this, from, device.instance, maxApdu, segmentation, (ushort)vendor);
                        break;
                    case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_COV_NOTIFICATION:
                        covNotification(from, 0, false, r);
                        break;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Trace.WriteLine("BACnet: " + service + " from " + from + " failed: " + ex);
            }
        }

        void confirmed(BacnetAddress from, byte invokeId, BacnetConfirmedServices service, BacnetMaxSegments maxSegments, Reader r)
        {
            try
            {
                bool handled = false;
                switch (service)
                {
                    case BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY:
                        if (handled = OnReadPropertyRequest != null)
                        {
                            var objectId = r.CtxObjectId(0);
                            uint property = r.Ctx(1);
                            uint index = r.IsCtx(2) ? r.Ctx(2) : uint.MaxValue;
                            OnReadPropertyRequest(this, from, invokeId, objectId, new BacnetPropertyReference(property, index), maxSegments);
                        }
                        break;
                    case BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE:
                        if (handled = OnReadPropertyMultipleRequest != null)
                            OnReadPropertyMultipleRequest(this, from, invokeId, readSpecifications(r), maxSegments);
                        break;
                    case BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY:
                        if (handled = OnWritePropertyRequest != null)
                        {
                            var objectId = r.CtxObjectId(0);
                            var value = new BacnetPropertyValue();
                            value.property.propertyIdentifier = r.Ctx(1);
                            value.property.propertyArrayIndex = r.IsCtx(2) ? r.Ctx(2) : uint.MaxValue;
                            value.value = r.Values(3);
                            value.priority = (byte)(r.IsCtx(4) ? r.Ctx(4) : 16);
                            OnWritePropertyRequest(this, from, invokeId, objectId, value, maxSegments);
                        }
                        break;
                    case BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV:
                        if (handled = OnSubscribeCOV != null)
                        {
                            uint process = r.Ctx(0);
                            var objectId = r.CtxObjectId(1);
                            bool cancel = !r.IsCtx(2);
                            bool confirm = !cancel && r.CtxBool(2);
                            uint lifetime = r.IsCtx(3) ? r.Ctx(3) : 0;
                            OnSubscribeCOV(this, from, invokeId, process, objectId, cancel, confirm, lifetime, maxSegments);
                        }
                        break;
                    case BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV_PROPERTY:
                        if (handled = OnSubscribeCOVProperty != null)
                        {
                            uint process = r.Ctx(0);
                            var objectId = r.CtxObjectId(1);
                            bool cancel = !r.IsCtx(2);
                            bool confirm = !cancel && r.CtxBool(2);
                            uint lifetime = r.IsCtx(3) ? r.Ctx(3) : 0;
                            r.Open(4);
                            var property = new BacnetPropertyReference(r.Ctx(0), uint.MaxValue);
                            if (r.IsCtx(1)) property.propertyArrayIndex = r.Ctx(1);
                            r.Close(4);
                            float increment = r.IsCtx(5) ? r.CtxReal(5) : 0;
                            OnSubscribeCOVProperty(this, from, invokeId, process, objectId, property, cancel, confirm, lifetime, increment, maxSegments);
                        }
                        break;
                    case BacnetConfirmedServices.SERVICE_CONFIRMED_COV_NOTIFICATION:
                        if (handled = OnCOVNotification != null)
                            covNotification(from, invokeId, true, r);
                        break;
                }
                if (!handled)
                    send(from, reject(invokeId, 9), false); // unrecognized service
            }
            catch (Exception ex)
            {
                Diagnostics.Trace.WriteLine("BACnet: " + service + " from " + from + " failed: " + ex);
                send(from, reject(invokeId, 0), false);
            }
        }

        static Writer reject(byte invokeId, byte reason)
        {
            var w = new Writer();
            w.Byte(0x60);
            w.Byte(invokeId);
            w.Byte(reason);
            return w;
        }

        void covNotification(BacnetAddress from, byte invokeId, bool confirmed, Reader r)
        {
            uint process = r.Ctx(0);
            var device = r.CtxObjectId(1);
            var monitored = r.CtxObjectId(2);
            uint timeRemaining = r.Ctx(3);
            var values = new List<BacnetPropertyValue>();
            r.Open(4);
            while (!r.IsClosing(4))
            {
                var v = new BacnetPropertyValue();
                v.property = new BacnetPropertyReference(r.Ctx(0), r.IsCtx(1) ? r.Ctx(1) : uint.MaxValue);
                v.value = r.Values(2);
                if (r.IsCtx(3)) v.priority = (byte)r.Ctx(3);
                values.Add(v);
            }
            r.Close(4);
            if (OnCOVNotification != null)
                OnCOVNotification(this, from, invokeId, process, device, monitored, timeRemaining, confirmed, values, BacnetMaxSegments.MAX_SEG0);
        }

        static void writeSpecifications(Writer w, IEnumerable<BacnetReadAccessSpecification> specifications)
        {
            foreach (var s in specifications)
            {
                w.CtxObjectId(0, s.objectIdentifier);
                w.Open(1);
                foreach (var p in s.propertyReferences)
                {
                    w.Ctx(0, p.propertyIdentifier);
                    if (p.propertyArrayIndex != uint.MaxValue) w.Ctx(1, p.propertyArrayIndex);
                }
                w.Close(1);
            }
        }

        static IList<BacnetReadAccessSpecification> readSpecifications(Reader r)
        {
            var result = new List<BacnetReadAccessSpecification>();
            while (r.More)
            {
                var objectId = r.CtxObjectId(0);
                var references = new List<BacnetPropertyReference>();
                r.Open(1);
                while (!r.IsClosing(1))
                    references.Add(new BacnetPropertyReference(r.Ctx(0), r.IsCtx(1) ? r.Ctx(1) : uint.MaxValue));
                r.Close(1);
                result.Add(new BacnetReadAccessSpecification(objectId, references));
            }
            return result;
        }

        static IList<BacnetReadAccessResult> readResults(Reader r)
        {
            var results = new List<BacnetReadAccessResult>();
            while (r.More)
            {
                var objectId = r.CtxObjectId(0);
                var values = new List<BacnetPropertyValue>();
                r.Open(1);
                while (!r.IsClosing(1))
                {
                    var v = new BacnetPropertyValue();
                    v.property = new BacnetPropertyReference(r.Ctx(2), r.IsCtx(3) ? r.Ctx(3) : uint.MaxValue);
                    if (r.IsOpening(5))
                    {
                        r.Open(5);
                        var error = new BacnetError((BacnetErrorClasses)(uint)r.App().Value, (BacnetErrorCodes)(uint)r.App().Value);
                        r.Close(5);
                        v.value = new[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR, error) };
                    }
                    else
                        v.value = r.Values(4);
                    values.Add(v);
                }
                r.Close(1);
                results.Add(new BacnetReadAccessResult(objectId, values));
            }
            return results;
        }

        #endregion
    }
}
