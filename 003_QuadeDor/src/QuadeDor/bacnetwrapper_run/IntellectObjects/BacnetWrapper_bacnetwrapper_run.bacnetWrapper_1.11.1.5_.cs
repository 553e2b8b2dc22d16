/*
 * Exposes a host object as a BACnet/IP device. Host messages (REINIT, UPDATE_PROVIDE_PARAMS,
 * STATE_CHANGED, and event messages that carry provide_obj_id and provide_obj_type) build or
 * update an XML device description. That description is saved to disk and loaded into a
 * DeviceStorage, which a BacnetClient serves on a UDP port. A REINIT has to come first, because it
 * creates the XML document and the storage that the state, parameter and event handlers write
 * into. BACnet requests are answered from that storage under one static lock shared by every
 * provider instance, and a read hook answers some device properties itself. The second class
 * forwards a DeviceState's changes to the host as SET_STATE messages.
 */
using DRAREREX.Misc;
using QuadeDor.bacnetwrapper_run.ElementsBacnet;
using QuadeDor.bacnetwrapper_run.Properties;
using QuadeDor.bacnetwrapper_run.Utils;
using QuadeDor.bacnetwrapper_run.Utils.Subscribe;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.IO.BACnet.Storage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree;
using CSharpRunUtils.IntellectTree.Synchronization;
using CustomUtils;
using System.Xml.Linq;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects
{
    /// <summary>
    /// Holds at most one running BACnet server at a time, because initBacnetDevice disposes the
    /// previous server before creating a new one.
    /// </summary>
    class IntellectBacnetProviderObject : IntellectObject
    {
        ProvideUtils provideUtils;

        /// <summary>
        /// COV subscriptions keyed by monitored object id. The dictionary is only handed to
        /// UtilsCOV.HandleSubscriptionRequest, and only while lockObj is held.
        /// </summary>
        Dictionary<BacnetObjectId, List<SubscriptionCOV>> subscriptions;

        /// <summary>
        /// UDP port the server is bound to. updateStorage compares it with the incoming port to
        /// choose between a full restart and an in-place rebuild.
        /// </summary>
        int port;
        uint deviceId;
        /// <summary>
        /// Derived from the network card and IntellectId in createInstance. The advertised device
        /// id is always this value plus one.
        /// </summary>
        uint instance;

        /// <summary>
        /// File name "{type}_{id}.xml", saved and loaded relative to the working directory.
        /// </summary>
        string xmlName;
        string name;

        /// <summary>
        /// In-memory device description, rebuilt on each REINIT and saved to xmlName before
        /// DeviceStorage loads it.
        /// </summary>
        XDocument xmlStorage;

        PhysicalAddress macAddr;

        /// <summary>
        /// Starts no BACnet server; that happens only on REINIT. It sets the static supportedSeg,
        /// which changes the I-Am of every instance, not just this one.
        /// </summary>
        public override void OnInit(Msg msg, bool isCreate)
        {
            base.OnInit(msg, isCreate);
            provideUtils = new ProvideUtils();
            subscriptions = new Dictionary<BacnetObjectId, List<SubscriptionCOV>>();
            supportedSeg = BacnetSegmentations.SEGMENTATION_BOTH;

            App.Inst.SendMessage(this, "CHECK_INIT");
        }

        public override void OnMessage(Msg msg)
        {
            base.OnMessage(msg);

            // Each of the three known actions returns here. Any other action falls through to the
            // event check below.
            switch (msg.Action)
            {
                case "REINIT":
                    updateStorage(msg);
                    return;

                case "UPDATE_PROVIDE_PARAMS":
                    updateParams(provideUtils.GetProvideParams(msg));
                    return;

                case "STATE_CHANGED":
                    updateState(msg);
                    return;
            }

            // A message carrying both identifiers is treated as an event, and its action text is
            // matched against object names in getEventProvide.
            if (msg.ContainsParam("provide_obj_id") && msg.ContainsParam("provide_obj_type"))
            {
                getEventProvide(msg);
            }
        }

        /// <summary>
        /// Both stay null until the first REINIT succeeds. The request handlers use storage without
        /// a null check.
        /// </summary>
        BacnetClient bacnetServer;
        DeviceStorage storage;

        /// <summary>
        /// Static, so every provider instance shares it. It serialises request handling and the
        /// background transmission of later response segments.
        /// </summary>
        readonly static object lockObj = new object();

        /// <summary>
        /// The argument is the XML file path, which buildStorage must already have written. On any
        /// failure the host gets an ERROR message and nothing is rethrown.
        /// </summary>
        void initBacnetDevice(string xmlStorage)
        {
            try
            {
                if (bacnetServer != null)
                {
                    bacnetServer.Dispose();
                    bacnetServer = null;
                }

                // Example: instance 298243 gives device id 298244.
                deviceId = instance + 1;

                storage = DeviceStorage.Load(xmlStorage, deviceId);

                // The hook is attached before the server starts, so the first request already sees
                // the overridden properties.
                storage.ReadOverride += storageReadOvveride;

                bacnetServer = new BacnetClient(new BacnetIpUdpProtocolTransport(port), timeout: 1000, retries: 3);

                bacnetServer.OnWhoIs += onWhoIs;

                bacnetServer.OnReadPropertyRequest += onReadPropertyRequest;

                bacnetServer.OnWritePropertyRequest += onWritePropertyRequest;

                bacnetServer.OnReadPropertyMultipleRequest += onReadPropertyMultipleRequest;

                bacnetServer.OnSubscribeCOV += onSubscribeCOV;

                bacnetServer.OnSubscribeCOVProperty += onSubscribeCOVProperty;

                // The transport has to be started before the I-Am broadcast below can be sent.
                bacnetServer.Start();

                bacnetServer.Iam(storage.DeviceId, supportedSeg);
            }
            catch
            {
                App.Inst.SendMessage(this, "ERROR", Resources.ErrorProvide);
            }
        }

        /// <summary>
        /// Records or cancels a property-level subscription, acknowledges it, and unless it is a
        /// cancellation sends one initial notification.
        /// </summary>
        void onSubscribeCOVProperty(BacnetClient sender, BacnetAddress address, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier, BacnetPropertyReference monitoredProperty, bool cancellationRequest, bool issueConfirmedNotifications, uint lifetime, float covIncrement, BacnetMaxSegments maxSegments)
        {
            lock (lockObj)
            {
                try
                {
                    var subscription = UtilsCOV.HandleSubscriptionRequest(sender, address, invokeId, subscriberProcessIdentifier, monitoredObjectIdentifier, monitoredProperty.propertyIdentifier, cancellationRequest, issueConfirmedNotifications, lifetime, covIncrement, subscriptions);
                    // The acknowledgement is sent before the initial notification is queued. On a
                    // cancellation, only the acknowledgement goes out.
                    sender.SimpleAckResponse(address, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV_PROPERTY, invokeId);

                    if (cancellationRequest)
                        return;

                    // The queued work reads storage without taking lockObj.
                    ThreadPool.QueueUserWorkItem(obj => sendNotifyCOVProperty(subscription, address, sender));
                }
                catch (Exception e)
                {
                    sender.ErrorResponse(address, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                }
            }
        }

        void onSubscribeCOV(BacnetClient sender, BacnetAddress address, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier, bool cancellationRequest, bool issueConfirmedNotifications, uint lifetime, BacnetMaxSegments maxSegments)
        {
            lock (lockObj)
            {
                try
                {
                    // For object-level subscriptions, the OBJECT_DEVICE type value is passed in
                    // the property-identifier position with a COV increment of zero.
                    var subscription = UtilsCOV.HandleSubscriptionRequest(sender, address, invokeId, subscriberProcessIdentifier, monitoredObjectIdentifier, (uint)BacnetObjectTypes.OBJECT_DEVICE, cancellationRequest, issueConfirmedNotifications, lifetime, 0, subscriptions);
                    sender.SimpleAckResponse(address, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId);

                    if (cancellationRequest)
                        return;

                    ThreadPool.QueueUserWorkItem(obj => sendNotifyCOV(subscription, address, sender));
                }
                catch
                {
                    sender.ErrorResponse(address, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                }
            }
        }

        /// <summary>
        /// The status returned by ReadProperty is ignored, so the notification carries whatever
        /// values the read produced.
        /// </summary>
        void sendNotifyCOVProperty(SubscriptionCOV sub, BacnetAddress address, BacnetClient sender)
        {
            IList<BacnetValue> values;
            storage.ReadProperty(sub.MonitoredObjectIdentifier, (BacnetPropertyIds)sub.MonitoredProperty.propertyIdentifier, sub.MonitoredProperty.propertyArrayIndex, out values);
            List<BacnetPropertyValue> ls = new List<BacnetPropertyValue>();
            BacnetPropertyValue value = new BacnetPropertyValue();
            value.property = sub.MonitoredProperty;
            value.value = values;
            ls.Add(value);
            sendNotify(address, sender, sub, ls);
        }

        /// <summary>
        /// Sends nothing when ReadPropertyAll reports failure.
        /// </summary>
        void sendNotifyCOV(SubscriptionCOV sub, BacnetAddress address, BacnetClient sender)
        {
            IList<BacnetPropertyValue> values;
            if (storage.ReadPropertyAll(sub.MonitoredObjectIdentifier, out values))
                sendNotify(address, sender, sub, values);
        }

        void sendNotify(BacnetAddress address, BacnetClient sender, SubscriptionCOV sub, IList<BacnetPropertyValue> values)
        {
            // The remaining lifetime from GetTimeRemaining is cast to uint for the notification.
            sender.Notify(address, sub.SubscriberProcessIdentifier, storage.DeviceId, sub.MonitoredObjectIdentifier, (uint)sub.GetTimeRemaining(), sub.IssueConfirmedNotifications, values);
        }

        /// <summary>
        /// Defaults to handled, empty and Good. Each branch replaces the value and returns; if
        /// nothing matches, handled is reset to false so DeviceStorage answers from its loaded
        /// objects.
        /// </summary>
        void storageReadOvveride(BacnetObjectId objId, BacnetPropertyIds propId, uint arrIndex, out IList<BacnetValue> value, out DeviceStorage.ErrorCodes status, out bool handled)
        {
            handled = true;

            value = new BacnetValue[] { };

            status = DeviceStorage.ErrorCodes.Good;

            // Unlike the branches below, this one does not check the instance, so it answers the
            // object list for any device object id.
            if (objId.type == BacnetObjectTypes.OBJECT_DEVICE && propId == BacnetPropertyIds.PROP_OBJECT_LIST)
            {
                value = provideUtils.GetObjList(arrIndex, storage);
                return;
            }
            else if (objId.type == BacnetObjectTypes.OBJECT_DEVICE && objId.instance == storage.DeviceId && propId == BacnetPropertyIds.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED)
            {
                value = provideUtils.GetTypesSupported();
                return;
            }
            else if (objId.type == BacnetObjectTypes.OBJECT_DEVICE && objId.instance == storage.DeviceId && propId == BacnetPropertyIds.PROP_PROTOCOL_SERVICES_SUPPORTED)
            {
                value = provideUtils.GetServicesSupported();
                return;
            }
            else if (objId.type == BacnetObjectTypes.OBJECT_DEVICE && objId.instance == storage.DeviceId && propId == BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED)
            {
                // Per the BACnet standard, enumerated Segmentation 0 is segmented-both.
                BacnetValue propValue;
                propValue.Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED;
                propValue.Value = 0U;
                value = new[] { propValue };
                return;
            }
            else if (objId.type == BacnetObjectTypes.OBJECT_DEVICE && objId.instance == storage.DeviceId && propId == BacnetPropertyIds.PROP_SYSTEM_STATUS)
            {
                // Per the BACnet standard, enumerated system status 0 is operational.
                BacnetValue propValue;
                propValue.Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED;
                propValue.Value = 0U;
                value = new[] { propValue };
                return;
            }
            else if (objId.type == BacnetObjectTypes.OBJECT_OCTETSTRING_VALUE && objId.instance == 0 && propId == BacnetPropertyIds.PROP_PRESENT_VALUE)
            {
                value = provideUtils.GetPresentValueOct();
                return;
            }
            else if (objId.type == BacnetObjectTypes.OBJECT_GROUP && propId == BacnetPropertyIds.PROP_PRESENT_VALUE)
            {
                value = provideUtils.GetPropPresent(objId, storage);
                return;
            }

            handled = false;
        }

        /// <summary>
        /// When GetPropAll returns null, no response is sent from here.
        /// </summary>
        void onReadPropertyMultipleRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments)
        {
            lock (lockObj)
            {
                try
                {
                    var props = provideUtils.GetPropAll(sender, adr, properties, invokeId, storage);

                    if (props != null)
                        handleSegmentationResponse(sender, adr, invokeId, maxSegments, seg => sender.ReadPropertyMultipleResponse(adr, invokeId, seg, props));
                }
                catch
                {
                    sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                }
            }
        }

        /// <summary>
        /// Sends the first segment at once. If the encoder reports the response did not fit, a
        /// thread-pool loop sends the remaining segments, waiting for segment acknowledgements at
        /// window boundaries.
        /// </summary>
        void handleSegmentationResponse(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetMaxSegments maxSegments, Action<BacnetClient.Segmentation> transmit)
        {
            var seg = sender.GetSegmentBuffer(maxSegments);
            transmit(seg);
            
            // A Good result means the whole response fit in one segment, so no background work is
            // needed.
            if (seg != null && seg.buffer.result != Serialize.EncodeResult.Good)
            {
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // MaxInfoFrames is temporarily set to the peer's window size and restored once
                    // the loop exits, including after a break.
                    var k = sender.Transport.MaxInfoFrames;
                    sender.Transport.MaxInfoFrames = seg.window_size;
                    while (true)
                    {
                        // final is true while NotEnoughBuffer is set, which means more data still
                        // has to be sent.
                        bool final = (seg.buffer.result & Serialize.EncodeResult.NotEnoughBuffer) > 0;

                        // Example with window_size 4: sequence numbers 1, 5 and 9 (and the last
                        // segment) block for transmit completion and an acknowledgement, and a
                        // timeout ends the loop. Other segments only poll with a zero timeout.
                        if ((seg.sequence_number - 1) % seg.window_size == 0 || !final)
                        {
                            if (!sender.WaitForAllTransmits(sender.TransmitTimeout))
                                break;

                            if (!sender.WaitForSegmentAck(adr, invokeId, seg, sender.Timeout))
                                break;
                        }
                        else
                        {
                            sender.WaitForSegmentAck(adr, invokeId, seg, 0);
                        }

                        var prev_seq = seg.sequence_number;
                        if (seg.sequence_number != prev_seq)
                            final = true;

                        // Stops once the last segment has been sent.
                        if (!final) 
                            break;

                        // Takes the shared lock so re-encoding does not interleave with request
                        // handlers using the same storage.
                        lock (lockObj)
                        {
                            transmit(seg);
                        }
                    }

                    sender.Transport.MaxInfoFrames = k;
                });
            }
        }

        /// <summary>
        /// Tries a commandable write at the requested priority first. Only when storage answers
        /// NotForMe does it fall back to a plain write of the whole value list.
        /// </summary>
        void onWritePropertyRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyValue value, BacnetMaxSegments maxSegments)
        {
            lock (lockObj)
            {
                try
                {
                    // An empty value list makes the index throw, and the catch below reports that
                    // as ERROR_CODE_OTHER.
                    var status = storage.WriteCommandableProperty(objectId, (BacnetPropertyIds)value.property.propertyIdentifier, value.value[0], (uint)value.priority);

                    if (status == DeviceStorage.ErrorCodes.NotForMe)
                        status = storage.WriteProperty(objectId, (BacnetPropertyIds)value.property.propertyIdentifier, value.property.propertyArrayIndex, value.value);

                    // Only WriteAccessDenied gets its own error code; every other non-Good status
                    // becomes ERROR_CODE_OTHER.
                    if (status == DeviceStorage.ErrorCodes.Good)
                    {
                        sender.SimpleAckResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId);
                    }
                    else if (status == DeviceStorage.ErrorCodes.WriteAccessDenied)
                    {
                        sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_WRITE_ACCESS_DENIED);
                    }
                    else
                    {
                        sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                    }
                }
                catch
                {
                    sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                }
            }
        }

        void onReadPropertyRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments)
        {
            lock (lockObj)
            {
                try
                {
                    IList<BacnetValue> values;

                    // The read goes through storage, where the ReadOverride hook attached in
                    // initBacnetDevice can answer before the loaded objects.
                    if (storage.ReadProperty(objectId, (BacnetPropertyIds)property.propertyIdentifier, property.propertyArrayIndex, out values) == DeviceStorage.ErrorCodes.Good)
                        sender.ReadPropertyResponse(adr, invokeId, sender.GetSegmentBuffer(maxSegments), objectId, property, values);
                    else
                        sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                    
                }
                catch (Exception)
                {
                    sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                }
            }
        }

        /// <summary>
        /// A limit of -1 means unbounded. Example: limits 100 and 200 with device id 150 get a
        /// reply, and -1 and -1 always get one.
        /// </summary>
        void onWhoIs(BacnetClient sender, BacnetAddress adr, int lowLimit, int highLimit)
        {
            lock (lockObj)
            {
                if (lowLimit == -1 || storage.DeviceId >= lowLimit)
                {
                    if (highLimit == -1 || storage.DeviceId <= highLimit)
                    {
                        sender.Iam(storage.DeviceId, supportedSeg);
                    }
                }
            }
        }

        /// <summary>
        /// A changed port rebuilds everything and restarts the server. Otherwise the XML objects
        /// are rebuilt and reloaded into the running storage. States are reapplied in both cases.
        /// </summary>
        void updateStorage(Msg msg)
        {
            // An unparsable or missing port becomes 0.
            int.TryParse(msg.GetParam("port"), out int msgPort);

            var obj_id = msg.GetParam("provide_obj_type");
            var id = msg.GetParam("provide_obj_id");

            name = string.Format("{0}_{1}", obj_id, id);
            xmlName = string.Format("{0}.xml", name);

            // Example: the first REINIT with port 47808 differs from the initial 0, so it takes
            // the full initialisation path.
            if (string.IsNullOrEmpty(xmlName) || port != msgPort)
            {
                port = msgPort;
                initStorage(msg);
            }
            else
            {
                // Object elements are removed first so that buildStorage does not add duplicates
                // to the existing document.
                xmlStorage.Root.Descendants(Elements.OBJECT).ToList().Remove();
                buildStorage(msg);
                // Only the object list is swapped. The server, its socket and the device id stay
                // as they are.
                storage.Objects = DeviceStorage.Load(xmlName, deviceId).Objects;
            }

            updateState(msg);
        }

        /// <summary>
        /// Static, so the value set in OnInit applies to every instance.
        /// </summary>
        static BacnetSegmentations supportedSeg;

        /// <summary>
        /// Order matters: the document must exist before buildStorage adds to it, and instance must
        /// be computed before both the XML device entry and the device id.
        /// </summary>
        void initStorage(Msg msg)
        {
            xmlStorage = new XDocument(new XElement(Elements.STORAGE, new XElement(Elements.OBJECTS)));

            createInstance();

            buildStorage(msg);

            initBacnetDevice(xmlName);
        }

        /// <summary>
        /// Each XmlMaster call receives the document by ref, so it may replace it.
        /// </summary>
        void buildStorage(Msg msg)
        {
            XmlMaster.AddDevice(ref xmlStorage, name, instance.ToString(), provideUtils.GetParams(msg));
            XmlMaster.AddParams(ref xmlStorage, provideUtils.GetProvideParams(msg));
            XmlMaster.AddEvents(ref xmlStorage, provideUtils.GetProvideEvents(msg));
            XmlMaster.AddStates(ref xmlStorage, provideUtils.GetProvideStates(msg));

            // The file must be saved here, because DeviceStorage.Load reads it from disk.
            xmlStorage.Save(xmlName);
        }

        /// <summary>
        /// Uses the first Ethernet or Wi-Fi interface that is up. Example: MAC bytes 4 and 5 of
        /// 0x12 and 0x34 give (0x34 + (0x12 &lt;&lt; 8)) &lt;&lt; 6 = 298240; IntellectId "1.2"
        /// then adds 3 for 298243.
        /// </summary>
        void createInstance()
        {
            macAddr = NetworkInterface.GetAllNetworkInterfaces().Where(netiface => netiface.OperationalStatus == OperationalStatus.Up
            && (netiface.NetworkInterfaceType == NetworkInterfaceType.Ethernet || netiface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)).Select(netiface => netiface.GetPhysicalAddress()).FirstOrDefault();

            if (macAddr != null)
            {
                var id = macAddr.GetAddressBytes();
                // Only the low six bits of byte 4 are kept, and the shift leaves the low six bits
                // zero for the IntellectId sum.
                instance = (uint)((id[5] + ((id[4] & 0x3F) << 8)) << 6);
            }

            // A non-numeric part of IntellectId makes uint.Parse throw.
            IntellectId.Split('.').ForEach(x => instance += uint.Parse(x));
        }
        
        /// <summary>
        /// Sets every binary-value object to 1 if its object name appears in the '|'-separated
        /// state list, else 0. Example: state "armed|alarm" sets the object named "alarm" to 1 and
        /// the one named "disarmed" to 0.
        /// </summary>
        void updateState(Msg msg)
        {
            var states = msg.GetParam("state");

            var statesList = states.Split('|');

            var mis = storage.Objects.Where(x => x.Type == BacnetObjectTypes.OBJECT_BINARY_VALUE);

            // Reports the received states to the host, with '|' shown as commas.
            App.Inst.SendMessage(this, "PROVIDER_MESSAGE", string.Format(Resources.ProviderMessage, msg.GetParam("objtype"), states.Replace('|', ',')));

            foreach (var mi in mis)
            {
                var stateName = mi.Properties.First(x => x.Id == BacnetPropertyIds.PROP_OBJECT_NAME).Value[0];

                var id = new BacnetObjectId(mi.Type, mi.Instance);

                var value = new List<BacnetValue>() { new BacnetValue((statesList.Contains(stateName)) ? 1 : 0) };

                storage.WriteProperty(id, BacnetPropertyIds.PROP_PRESENT_VALUE, 1, value);
            }
        }

        /// <summary>
        /// Writes each parameter to the first object whose name list contains the key, as an
        /// integer when it parses and as text otherwise. Example: "42" is written as 42 and "on" as
        /// "on". Keys with no matching object are skipped.
        /// </summary>
        void updateParams(Dictionary<string, string> paramsProvide)
        {
            foreach (var param in paramsProvide)
            {
                // An object without an object-name property makes First throw.
                var obj = storage.Objects.FirstOrDefault(x => x.Properties.First(y => y.Id == BacnetPropertyIds.PROP_OBJECT_NAME).Value.Contains(param.Key));

                if (obj != null)
                {
                    var id = new BacnetObjectId(obj.Type, obj.Instance);

                    var value = new List<BacnetValue> { new BacnetValue(param.Value) };

                    if (int.TryParse(param.Value, out int intVal))
                        value = new List<BacnetValue> { new BacnetValue(intVal) };

                    storage.WriteProperty(id, BacnetPropertyIds.PROP_PRESENT_VALUE, 1, value);
                }
            }
        }

        /// <summary>
        /// Writes the message parameters as one string into the object whose name matches the
        /// action. Example: parameters a=1 and b=x produce "|a:1|b:x".
        /// </summary>
        void getEventProvide(Msg msg)
        {
            var obj = storage.Objects.FirstOrDefault(x => x.Properties.First(y => y.Id == BacnetPropertyIds.PROP_OBJECT_NAME).Value.Contains(msg.Action));

            if (obj != null)
            {
                var values = new StringBuilder();

                var id = new BacnetObjectId(obj.Type, obj.Instance);

                provideUtils.GetParams(msg).ForEach(x => values.AppendFormat("|{0}:{1}", x.Key, x.Value));

                var value = new List<BacnetValue> { new BacnetValue(values.ToString()) };

                storage.WriteProperty(id, BacnetPropertyIds.PROP_PRESENT_VALUE, 1, value);
            }
        }
    }

    /// <summary>
    /// Forwards a DeviceState's state changes to the host core for this object's type and id.
    /// </summary>
    class IntellectBacNetState : SyncIntellectObject
    {
        protected DeviceState ObjectState;

        /// <summary>
        /// Leaves ObjectState null, which is why the methods below check for null before using it.
        /// </summary>
        internal IntellectBacNetState() { }

        internal IntellectBacNetState(DeviceState deviceState)
        {
            ObjectState = deviceState;

            ObjectState.OnChangeStates += updateStates;
        }

        /// <summary>
        /// Both teardown paths detach the handler so the device state stops calling into a removed
        /// object.
        /// </summary>
        public override void OnDelete()
        {
            base.OnDelete();
            if (ObjectState != null)
                ObjectState.OnChangeStates -= updateStates;
        }

        public override void Release()
        {
            base.Release();
            if (ObjectState != null)
                ObjectState.OnChangeStates -= updateStates;
        }

        protected virtual void ApplyState(IEnumerable<string> states)
        {
            if (ObjectState == null) return;
            // Combines the given states through DeviceState's ^ operator and stores the result
            // back into ObjectState.
            ObjectState ^= states;
        }

        void updateStates(object sender, StatesArgs args)
        {
            // Sends a SET_STATE message addressed to CORE, carrying this object's type, id and the
            // new state string from the event.
            var msg = new Msg("CORE", "", "SET_STATE", "");
            msg.SetParam("objtype", IntellectType);
            msg.SetParam("objid", IntellectId);
            msg.SetParam("state", args.States);
            App.Inst.SendMessage(msg);
        }
    }
}
