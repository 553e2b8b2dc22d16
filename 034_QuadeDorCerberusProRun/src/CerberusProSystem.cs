/*
 * Bridges a host messaging system to a BACnet/IP fire panel network, keeping per-panel and
 * per-child state updated from change-of-value notifications. Host messages go through OnMessage
 * into a queue, and a single worker thread in run drains it and dispatches each message by its
 * source type. That thread also renews COV subscriptions periodically once the root INIT has
 * supplied _params. The BACnet client, created on root INIT, sends subscriptions, reads and
 * writes, and also answers Who-Is and read requests from a local device-storage file. Discovery
 * (READ_CHILDREN) walks the panel's structured-view tree and emits create messages for the panel,
 * areas, sections, zones and sensors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using SharpHandlers;
using System.Net.Sockets;
using System.IO.BACnet;
using System.IO;
using QuadeDor.CerberusProRun.Properties;
using System.IO.BACnet.Storage;

namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// Holds the registry of panels (_devices) and the one BACnet client they all share. Device and
    /// child handling runs on the worker thread, while COV notifications and the incoming read and
    /// Who-Is requests arrive through BacnetClient events.
    /// </summary>
    class CerberusProSystem
    {
        /// <summary>
        /// Flat record built during discovery for one object to be created on the host side. It
        /// keeps the BACnet object id together with the host type, host id and parent id, plus an
        /// optional command object id. The command id is only set when a SV_BACNET_BLOCK_CMD
        /// subordinate was found.
        /// </summary>
        internal class ObjToCreate
        {
            internal string ObjectDescription;
            internal string ObjectName;
            internal BacnetObjectTypes ObjectIdType;
            internal uint ObjectIdInstance;
            internal string IntellectType;
            internal string IntellectId;
            internal string ParentIntellectId;
            internal string Marker;
            internal BacnetObjectTypes? CommandIdType;
            internal uint? CommandIdInstance;

            /// <summary>
            /// Packs the record into a create-object message. The BACnet id parts are sent as
            /// unsigned numbers and the optional fields are added only when present. With
            /// updateNames set and a description of "Hall" for id "5.3.7", the host name becomes
            /// "Hall (5.3.7)". A blank description leaves the name parameter out, whatever
            /// updateNames says.
            /// </summary>
            internal Msg ToCreateMsg(bool updateNames)
            {
                var par = new Dictionary<string, object>();
                par["_object_id_type"] = (uint)ObjectIdType;
                par["_object_id_instance"] = ObjectIdInstance;
                par["_object_descr"] = ObjectDescription;
                par["_object_name"] = ObjectName;
                if (updateNames && !string.IsNullOrWhiteSpace(ObjectDescription))
                    par["name"] = string.Format("{0} ({1})", ObjectDescription, IntellectId);
                if (!string.IsNullOrWhiteSpace(Marker))
                    par["_marker"] = Marker;
                // Both command parts must be present, because a half-filled command id could not
                // be turned back into a BacnetObjectId later by executeSetPropertyCommand or
                // writePropertyToChild.
                if (CommandIdType.HasValue && CommandIdInstance.HasValue)
                {
                    par["_command_id_type"] = (uint)CommandIdType.Value;
                    par["_command_id_instance"] = CommandIdInstance.Value;
                }
                return JaldeRen.CoreMessageHelper.GetCreateObjectMessage(IntellectType, IntellectId, ParentIntellectId, par);
            }
        }

        private readonly MessageSenderWrapper _messageSender;
        /// <summary>
        /// Panels keyed by the SourceId of their CERBERUSPRO_DEVICE message. Children are found
        /// through the _device_id parameter that each child message carries, which must match one
        /// of these keys.
        /// </summary>
        private ConcurrentDictionary<string, Device> _devices = new ConcurrentDictionary<string, Device>();

        private BacnetClient _bacnetClient;
        /// <summary>
        /// The root CERBERUSPRO INIT message. It stays null until that message arrives, and the
        /// refresh check in run relies on that to do nothing before initialisation.
        /// </summary>
        private Msg _params;
        /// <summary>
        /// Counter for COV subscriber process ids. It is pre-incremented, so the first id handed
        /// out is 1 and an object keeps its id across renewals.
        /// </summary>
        private uint _nextSubscriptionId;
        /// <summary>
        /// Local BACnet object database loaded from the descriptor XML. Incoming ReadProperty and
        /// ReadPropertyMultiple requests are answered from it.
        /// </summary>
        private DeviceStorage m_storage;

        private readonly Thread _thread;
        /// <summary>
        /// Volatile so that the worker loop sees the Stop request set from another thread.
        /// </summary>
        private volatile bool _needToStopThread;
        private ConcurrentQueue<Msg> _msgs = new ConcurrentQueue<Msg>();

        private enum LinkState { UNKNOWN, LINK_SET, LINK_LOST }
        /// <summary>
        /// Starts as UNKNOWN, so the first INIT result always differs from it and produces state
        /// events in updateState.
        /// </summary>
        private LinkState _linkState;

        /// <summary>
        /// MinValue makes the first refresh check in run pass right after _params is set, so
        /// subscriptions are attempted at once.
        /// </summary>
        private DateTime _lastUpdateSubscriptionsDt = DateTime.MinValue;

        /// <summary>
        /// The worker thread starts here, before any message exists. Until the root INIT it only
        /// drains the queue.
        /// </summary>
        internal CerberusProSystem(string intellectId, IntellectMessageHandler messageHandler)
        {
            _messageSender = new MessageSenderWrapper(messageHandler);

            _thread = new Thread(run);
            _thread.Start();
        }

        /// <summary>
        /// Polls the queue with a 1 ms sleep. In each pass it handles every queued message in
        /// arrival order and then decides whether subscriptions are due for renewal. Because all
        /// host messages are handled on this one thread, device and child INIT, SET_PARAMS and
        /// DELETE never run concurrently with each other.
        /// </summary>
        private void run(Object obj)
        {
            while (!_needToStopThread)
            {
                Thread.Sleep(1);
                Msg msg;
                while (_msgs.TryDequeue(out msg))
                {
                    switch (msg.SourceType)
                    {
                        case "CERBERUSPRO": handleCerberusProReact(msg); break;
                        case "CERBERUSPRO_DEVICE": handleDeviceReact(msg); break;
                        case "CERBERUSPRO_PANEL":
                        case "CERBERUSPRO_AREA_FIRE_DETECTION":
                        case "CERBERUSPRO_SECTION":
                        case "CERBERUSPRO_ZONE":
                        case "CERBERUSPRO_SENSOR": handleChildReact(msg); break;
                        // SLAVE and unknown source types are dequeued and dropped without any
                        // reply.
                        case "SLAVE": break;
                        default: break;
                    }
                }
                // The interval is _refresh_subscription_time_sec. With 60, renewal runs roughly
                // once a minute, and subscribeToDevice requests a 120 s lifetime, so one missed
                // renewal does not let the device subscription lapse.
                if (_params != null && (DateTime.Now - _lastUpdateSubscriptionsDt).TotalSeconds > _params.GetParamAsInt32("_refresh_subscription_time_sec"))
                {
                    updateSubscriptions();
                    _lastUpdateSubscriptionsDt = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// The only entry point for host messages. It just logs and enqueues, so callers never wait
        /// on BACnet traffic.
        /// </summary>
        internal void OnMessage(Msg msg)
        {
            Program.Log.InfoFormat("IN: {0}", msg.ToString());
            _msgs.Enqueue(msg);
        }

        /// <summary>
        /// Only sets the flag. The loop exits after its current pass, and the BACnet client is not
        /// disposed here.
        /// </summary>
        internal void Stop()
        {
            _needToStopThread = true;
            Program.Log.Info("Stop communication");
        }

        /// <summary>
        /// Only INIT is handled. A repeated INIT replaces _params and rebuilds the client, and the
        /// link state follows whether construction succeeded.
        /// </summary>
        private void handleCerberusProReact(Msg react)
        {
            switch (react.Action)
            {
                case "INIT":
                    {
                        _params = react;
                        bool isInit = initBacnetClient();
                        updateState(isInit ? LinkState.LINK_SET : LinkState.LINK_LOST);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends nothing when the state is unchanged. On a change it sends two events: a plain
        /// message whose action is the state name, and a set-state message from the core helper.
        /// _params must already be set, which handleCerberusProReact guarantees by assigning it
        /// first.
        /// </summary>
        private void updateState(LinkState newLinkState)
        {
            if (_linkState == newLinkState)
                return;
            _linkState = newLinkState;
            _messageSender.SendEvent(new Msg(_params.SourceType, _params.SourceId, newLinkState.ToString()));
            _messageSender.SendEvent(JaldeRen.CoreMessageHelper.GetSetStateMessage(_params.SourceType, _params.SourceId, _linkState.ToString()));
        }

        /// <summary>
        /// Detaches the Who-Is handler, disposes the client and nulls it, so that initBacnetClient
        /// can build a fresh one.
        /// </summary>
        private void unsubscribeAndDispose()
        {
            if (_bacnetClient != null)
            {
                _bacnetClient.OnWhoIs -= _bacnetClient_OnWhoIs;
                _bacnetClient.Dispose();
                _bacnetClient = null;
            }
        }

        /// <summary>
        /// Rebuilds the BACnet client from _params and reports whether construction and start
        /// worked. A missing port, IP or device id is only logged and the build continues.
        /// Out-of-range tuning values fall back to defaults: a _timeout of 50 becomes 1000 while
        /// 3000 stays 3000, and a _retries of 0 becomes 5. Any exception disposes the partly built
        /// client and returns false, which makes the caller report LINK_LOST.
        /// </summary>
        private bool initBacnetClient()
        {
            if (_bacnetClient != null)
                unsubscribeAndDispose();

            int port = _params.GetParamAsInt32("_port");
            string ip = _params.GetParam("_ip");
            int deviceId = _params.GetParamAsInt32("_device_id");
            if (port == 0 || string.IsNullOrEmpty(ip) || deviceId == 0)
            {
                Program.Log.Info("Wrong cerberuspro settings");
            }
            const bool conversationMode = false;
            const bool exclusive = false;
            const int maxPayload = 1472;
            int timeout = _params.GetParamAsInt32("_timeout") < 100 ? 1000 : _params.GetParamAsInt32("_timeout");
            int retries = _params.GetParamAsInt32("_retries") < 1 ? 5 : _params.GetParamAsInt32("_retries");
            try
            {
                // The descriptor is read from the folder of the executing assembly. It is loaded
                // under the configured device id, so this process answers reads as that BACnet
                // device.
                string deviceDescriptor = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "YabeDeviceDescriptor.xml");
                Program.Log.Info(deviceDescriptor);
                m_storage = DeviceStorage.Load(deviceDescriptor, (uint)deviceId);
                _bacnetClient = new BacnetClient(new BacnetIpUdpProtocolTransport(port, conversationMode, exclusive, maxPayload, ip), timeout, retries);
                _bacnetClient.ProposedWindowSize = 20;
                _bacnetClient.Retries = retries;
                _bacnetClient.Timeout = timeout;
                _bacnetClient.MaxSegments = BacnetMaxSegments.MAX_SEG65;
                _bacnetClient.OnWhoIs += _bacnetClient_OnWhoIs;
                _bacnetClient.OnReadPropertyRequest += _bacnetClient_OnReadPropertyRequest;
                _bacnetClient.OnReadPropertyMultipleRequest += _bacnetClient_OnReadPropertyMultipleRequest;
                _bacnetClient.OnCOVNotification += _bacnetClient_OnCOVNotification;

                _bacnetClient.Start();
                // Broadcasts Who-Is after start.
                _bacnetClient.WhoIs();
                return true;
            }
            catch (Exception ex)
            {
                unsubscribeAndDispose();
                Program.Log.Info(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Answers a ReadPropertyMultiple request from the local storage. A single PROP_ALL
        /// reference returns every property of the object, and an unknown object aborts the whole
        /// reply with an UNKNOWN_OBJECT error. Other reference lists go to ReadPropertyMultiple.
        /// Any exception turns into a generic device error, so the requester always gets some
        /// response.
        /// </summary>
        private void _bacnetClient_OnReadPropertyMultipleRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments)
        {
            Program.Log.InfoFormat("OnReadPropertyMultipleRequest. BacnetAddr: {0}", adr.ToString());
            try
            {
                IList<BacnetPropertyValue> profs;
                var values = new List<BacnetReadAccessResult>();
                foreach (var p in properties)
                {
                    if (p.propertyReferences.Count == 1 && p.propertyReferences[0].propertyIdentifier == (uint)BacnetPropertyIds.PROP_ALL)
                    {
                        if (!m_storage.ReadPropertyAll(p.objectIdentifier, out profs))
                        {
                            sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                            return;
                        }
                    }
                    else
                    {
                        m_storage.ReadPropertyMultiple(p.objectIdentifier, p.propertyReferences, out profs);
                    }

                    values.Add(new BacnetReadAccessResult(p.objectIdentifier, profs));
                }

                sender.ReadPropertyMultipleResponse(adr, invokeId, sender.GetSegmentBuffer(maxSegments), values);
            }
            catch (Exception ex)
            {
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                Program.Log.InfoFormat("OnReadPropertyMultipleRequest. Ex: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Reads one property from storage. Any storage result other than Good, or any exception,
        /// is answered with a generic device error.
        /// </summary>
        private void _bacnetClient_OnReadPropertyRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments)
        {
            Program.Log.InfoFormat("OnReadPropertyRequest. BacnetAddr: {0}", adr.ToString());
            try
            {
                IList<BacnetValue> value;
                if (m_storage.ReadProperty(objectId, (BacnetPropertyIds)property.propertyIdentifier, property.propertyArrayIndex, out value) == DeviceStorage.ErrorCodes.Good)
                {
                    sender.ReadPropertyResponse(adr, invokeId, sender.GetSegmentBuffer(maxSegments), objectId, property, value);
                }
                else
                {
                    sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                }
            }
            catch (Exception ex)
            {
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_OTHER);
                Program.Log.InfoFormat("OnReadPropertyRequest. Ex: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Applies a COV notification to the matching panel or child. A present-value change sends
        /// the object's new state and then lets the parent panel re-evaluate. A status-flags change
        /// re-evaluates the parent only. Unknown objects are logged and dropped without an
        /// acknowledgement. A parse exception is logged, but a confirmed notification is still
        /// acknowledged afterwards.
        /// </summary>
        private void _bacnetClient_OnCOVNotification(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool needConfirm, ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments)
        {
            var intellectObject = findIntellectObject(adr, monitoredObjectIdentifier);
            if (intellectObject == null)
            {
                Program.Log.InfoFormat("OnCOVNotification Cannot find object. Adr: {0} initiatingDeviceIdentifier: {1}", adr.ToString(), initiatingDeviceIdentifier.ToString());
                return;
            }
            try
            {
                foreach (var value in values)
                {
                    switch ((BacnetPropertyIds)value.property.propertyIdentifier)
                    {
                        case BacnetPropertyIds.PROP_PRESENT_VALUE:
                            {
                                // Every value in the notification is turned into a string, and the
                                // object decides from that list whether its state changed. Only a
                                // reported change produces events.
                                var s = value.value.Select(v1 => v1.ToString()).ToList();
                                if (intellectObject.UpdatePresentValue(s))
                                {
                                    bool alarm, fault, abnormal;
                                    _messageSender.SendEvent(intellectObject.GetCurrentState(out alarm, out fault, out abnormal));
                                    handleFaultAndAlarmForChild(intellectObject, alarm, fault, abnormal);
                                }
                                break;
                            }
                        case BacnetPropertyIds.PROP_STATUS_FLAGS:
                            { //BACnet Bit String
                                // The first value is expected to be a BACnet bit string. Its
                                // integer form is cast to the status-flags enum. A different value
                                // type throws here and lands in the catch below.
                                BacnetStatusFlags val = (BacnetStatusFlags)((BacnetBitString)value.value[0].Value).ConvertToInt();
                                if (intellectObject.UpdateStatusFlags(val))
                                {
                                    bool alarm, fault, abnormal;
                                    intellectObject.GetCurrentState(out alarm, out fault, out abnormal);
                                    handleFaultAndAlarmForChild(intellectObject, alarm, fault, abnormal);

                                }
                                break;
                            }
                        default:
                            Program.Log.DebugFormat("BacnetPropertyIds [{0}] skipped. adr: {1} initiatingDeviceIdentifier: {2}", (BacnetPropertyIds)value.property.propertyIdentifier, adr.ToString(), initiatingDeviceIdentifier.ToString());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to parse COVNotification. adr: {0} initiatingDeviceIdentifier: {1} Ex: {2}", adr.ToString(), initiatingDeviceIdentifier.ToString(), ex.ToString());
            }
            if (needConfirm)
                sender.SimpleAckResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_COV_NOTIFICATION, invokeId);
        }

        /// <summary>
        /// Passes a child's alarm, fault and abnormal flags to its panel, which is found through
        /// the child's _device_id parameter. The panel's state event is sent only when the panel
        /// says its aggregate changed. If no panel is found, nothing happens.
        /// </summary>
        private void handleFaultAndAlarmForChild(BaseCerberusObject cerbObject, bool alarm, bool fault, bool abnormal)
        {
            string deviceId = cerbObject.GetParam("_device_id");
            Device device;
            if (!_devices.TryGetValue(deviceId, out device))
                return;
            if (device.OnChildStateChanged(cerbObject, alarm, fault, abnormal))
            {
                bool saFault, saAlarm, saAbnormal;
                _messageSender.SendEvent(device.GetCurrentState(out saFault, out saAlarm, out saAbnormal));
            }
        }

        /// <summary>
        /// Finds the panel whose BACnet address equals the sender's, then returns that panel if the
        /// id is its own device object id, otherwise the child with that id. Once the address
        /// matches, no other panel is checked, even if the id is not found.
        /// </summary>
        private BaseCerberusObject findIntellectObject(BacnetAddress adr, BacnetObjectId initiatingDeviceIdentifier)
        {
            foreach (var device in _devices.Values)
            {
                if (adr.Equals(device.GetBacnetAddress()))
                {
                    //deviceId
                    BacnetObjectId objIdDev;
                    if (device.TryGetBacnetObjectId(out objIdDev) && initiatingDeviceIdentifier == objIdDev)
                        return device;

                    Child child;
                    if (device.TryFindChildByBacnetObjectId(initiatingDeviceIdentifier, out child))
                        return child;

                    return null;
                }
            }
            return null;
        }


        /// <summary>
        /// Handles panel lifecycle and commands. processed stays null for INIT, SET_PARAMS, DELETE
        /// and for an unknown panel on READ_CHILDREN, and sendCmdResult then sends nothing. It
        /// becomes true or false only for discovery and the write commands, which end in CMD_DONE
        /// or CMD_FAIL.
        /// </summary>
        private void handleDeviceReact(Msg react)
        {
            bool? processed = null;
            switch (react.Action)
            {
                case "INIT":
                    {
                        var dev = new Device(react, _messageSender);
                        // A repeated INIT for the same id replaces the earlier Device, which drops
                        // its children. The old subscription is not cancelled first.
                        _devices[react.SourceId] = dev;
                        subscribeToDevice(dev);
                        break;
                    }
                case "SET_PARAMS":
                    {
                        Device dev;
                        if (!_devices.TryGetValue(react.SourceId, out dev))
                            break;
                        dev.SetParameters(react);
                        subscribeToDevice(dev);
                        break;
                    }
                case "DELETE":
                    {
                        Device dev;
                        if (!_devices.TryRemove(react.SourceId, out dev))
                            break;
                        // The panel is removed from the registry before the COV cancel is
                        // attempted. It stays removed even if the cancel fails, for example while
                        // the link is lost.
                        unsubscribe(dev);
                        break;
                    }
                case "READ_CHILDREN":
                    {
                        Device dev;
                        if (!_devices.TryGetValue(react.SourceId, out dev))
                            break;
                        processed = readDeviceChildren(react, !dev.GetParamAsBool("_do_not_update_names"));
                        break;
                    }
                case "ACK_ALL":
                case "RESET_ALL":
                case "SILENCE_ALL":
                case "UNSILENCE_ALL":
                case "ALARM_DELAY_OFF":
                case "ACK_EXCEPT_AREA":
                case "RESET_EXCEPT_AREA":
                case "SILENCE_BUZZER":
                    {
                        processed = executeSetPropertyCommand(react);
                        break;
                    }
            }
            sendCmdResult(react, processed);
        }


        /// <summary>
        /// Writes a panel-wide command as an unsigned code to the present value of the panel's
        /// command object. Codes 2 to 9 follow the action order given below. The object id comes
        /// from the panel's _command_id_type and _command_id_instance parameters. If either is
        /// missing, .Value throws and the command fails, and there is no fallback. It returns false
        /// for an unknown panel, a missing address, or a write that fails or throws.
        /// </summary>
        private bool executeSetPropertyCommand(Msg react)
        {
            Device device;
            if (!_devices.TryGetValue(react.SourceId, out device))
                return false;

            uint val;
            switch (react.Action)
            {
                case "ACK_ALL": val = 2; break;
                case "RESET_ALL": val = 3; break;
                case "SILENCE_ALL": val = 4; break;
                case "UNSILENCE_ALL": val = 5; break;
                case "ALARM_DELAY_OFF": val = 6; break;
                case "ACK_EXCEPT_AREA": val = 7; break;
                case "RESET_EXCEPT_AREA": val = 8; break;
                case "SILENCE_BUZZER": val = 9; break;
                default:
                    Program.Log.InfoFormat("Unknown react: {0}", react.Action);
                    return false;
            }
            var bacnetAddress = device.GetBacnetAddress();
            if (bacnetAddress == null)
                return false;

            BacnetObjectId bacnetObjectId;
            try
            {
                uint instance = device.GetParamAsUInt32("_command_id_instance").Value;
                uint type = device.GetParamAsUInt32("_command_id_type").Value;
                bacnetObjectId = new BacnetObjectId((BacnetObjectTypes)type, instance);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to obtain BacnetObjectId. Ex: {0}", ex.ToString());
                return false;
            }
            var bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, val) };
            try
            {
                _bacnetClient.WritePriority = 16;
                if (!_bacnetClient.WritePropertyRequest(bacnetAddress, bacnetObjectId, BacnetPropertyIds.PROP_PRESENT_VALUE, bacnetValues))
                {
                    Program.Log.Info("Failed to WritePropertyRequest");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to WritePropertyRequest. Ex: {0}", ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Announces that a long command has begun. readDeviceChildren sends it before any link or
        /// lookup check, so every READ_CHILDREN on a known panel gets CMD_START followed by
        /// CMD_DONE or CMD_FAIL.
        /// </summary>
        private void sendCmdStartEvent(Msg command, string addInfo = null)
        {
            sendEvent(command, "CMD_START", addInfo);
        }

        /// <summary>
        /// A null result means the action has no command outcome, and no event is sent.
        /// </summary>
        private void sendCmdResult(Msg react, bool? result, string addInfo = null, string reason = null)
        {
            if (result.HasValue)
            {
                if (result.Value)
                    sendCmdDoneEvent(react, addInfo);
                else
                    sendCmdFailEvent(react, addInfo, reason);
            }
        }
        private void sendCmdDoneEvent(Msg command, string addInfo = null)
        {
            sendEvent(command, "CMD_DONE", addInfo);
        }

        /// <summary>
        /// Builds the extra text for CMD_FAIL. For example, addInfo "X" with reason "timeout" gives
        /// "X  (&lt;Resources.Reason&gt;: timeout)" with two spaces, and with no reason only "X  "
        /// remains. With neither value it is empty.
        /// </summary>
        private void sendCmdFailEvent(Msg command, string addInfo = null, string reason = null)
        {
            var reasonStr = reason == null ? string.Empty : string.Format("({0}: {1})", Resources.Reason, reason);
            if (addInfo != null)
                reasonStr = string.Format("{0}  {1}", addInfo, reasonStr);
            sendEvent(command, "CMD_FAIL", reasonStr);
        }

        /// <summary>
        /// Copies the original message by round-tripping it through its string form, so the source
        /// fields and parameters carry over. Then it swaps the action. param0 holds the original
        /// action, optionally followed by addInfo, param1 the user id, and param2 the originating
        /// sender.
        /// </summary>
        private void sendEvent(Msg msg, string newAction, string addInfo = null)
        {
            var eventMsg = new Msg(msg.ToString());
            eventMsg.Action = newAction;
            string oldAction = msg.Action;
            if (string.IsNullOrEmpty(addInfo))
                eventMsg.SetParam("param0", oldAction);
            else
                eventMsg.SetParam("param0", string.Format("{0} {1}", oldAction, addInfo));
            eventMsg.SetParam("param1", msg.GetParam("user_id"));
            eventMsg.SetParam("param2", getSrcSenderParam(msg));
            _messageSender.SendEvent(eventMsg);
        }
        /// <summary>
        /// Prefers __src_sender over sender when both exist.
        /// </summary>
        internal static string getSrcSenderParam(Msg react) { return react.ContainsParam("__src_sender") ? react.GetParam("__src_sender") : react.GetParam("sender"); }

        //Child operations

        private void handleChildReact(Msg react)
        {
            // Children find their panel through their _device_id parameter. A message whose panel
            // is unknown is dropped with no command result.
            Device parentDevice = findChildParentDevice(react.GetParam("_device_id"));
            if (parentDevice == null)
                return;

            bool? processed = null;
            switch (react.Action)
            {
                // The child is registered before any subscription attempt. A failed subscribe
                // therefore leaves it in the panel's list for the periodic renewal to retry.
                case "INIT":
                    {
                        var child = new Child(react, _messageSender);
                        parentDevice.AddChild(child);
                        // A child that is not subscribed gets its current state sent straight
                        // away. A subscribed one is updated by subscribeToChild and later
                        // notifications.
                        if (child.Subscribe)
                        {
                            // Subscribing while the panel link is not OK is skipped.
                            // updateChildSubscriptions later walks the child list and subscribes
                            // it.
                            if (parentDevice.LinkState != PropPresentValue.OK)
                            {//Link lost. No need to subscribe. Subscription on reestablish will be done automatically
                                break;
                            }
                            bool timeout;
                            subscribeToChild(parentDevice.GetBacnetAddress(), child, out timeout);
                        }
                        else
                        {
                            bool saFault, saAlarm, saAbnormal;
                            _messageSender.SendEvent(child.GetCurrentState(out saFault, out saAlarm, out saAbnormal));
                        }
                        break;
                    }
                case "SET_PARAMS":
                    {
                        Child child = parentDevice.FindChild(react.SourceType, react.SourceId);
                        if (child == null)
                            break;
                        child.SetParameters(react);
                        if (child.Subscribe)
                        {
                            if (parentDevice.LinkState != PropPresentValue.OK)
                            {//Link lost. No need to subscribe. Subscription on reestablish will be done automatically
                                break;
                            }
                            bool timeout;
                            subscribeToChild(parentDevice.GetBacnetAddress(), child, out timeout);
                        }
                        else
                        {
                            // Clearing the subscribe flag through SET_PARAMS cancels any active
                            // COV subscription for that child.
                            unsubscribe(parentDevice.GetBacnetAddress(), child);
                        }
                        break;
                    }
                case "DELETE":
                    {
                        Child child = parentDevice.FindChild(react.SourceType, react.SourceId);
                        if (child == null)
                            break;
                        // The cancel is tried before removal, but the child is removed even when
                        // the cancel fails.
                        unsubscribe(parentDevice.GetBacnetAddress(), child);
                        parentDevice.RemoveChild(child);
                        break;
                    }
                case "ACK_ALL":
                    {
                        processed = writePropertyToChild(parentDevice, react);
                        break;
                    }
                case "ALARM_DELAY_OFF":
                    {
                        processed = writePropertyToChild(parentDevice, react);
                        break;
                    }
                case "RESET_ALL":
                    {
                        processed = writePropertyToChild(parentDevice, react);
                        break;
                    }
                case "SILENCE_ALL":
                    {
                        processed = writePropertyToChild(parentDevice, react);
                        break;
                    }
                case "UNSILENCE_ALL":
                    {
                        processed = writePropertyToChild(parentDevice, react);
                        break;
                    }
                case "ENABLE_BCNT":
                case "DISABLE_BCNT":
                    {
                        processed = writeMode(parentDevice, react);
                        break;
                    }
            }
            sendCmdResult(react, processed);
        }

        /// <summary>
        /// ENABLE_BCNT and DISABLE_BCNT are accepted only for section, zone and sensor objects. For
        /// a panel or area child the result is false, which ends in CMD_FAIL.
        /// </summary>
        private bool writeMode(Device device, Msg react)
        {
            switch (react.SourceType)
            {
                case "CERBERUSPRO_SECTION":
                case "CERBERUSPRO_ZONE":
                case "CERBERUSPRO_SENSOR":
                    return writePropertyToChild(device, react);
            }
            return false;
        }


        /// <summary>
        /// Writes a command to a child. The five panel-style actions write unsigned codes to the
        /// present value. ENABLE_BCNT and DISABLE_BCNT write enumerated 1 or 0 to PROP_MODE. The
        /// target is the child's configured command object id. When that is missing, the child's
        /// own object id is used instead.
        /// </summary>
        private bool writePropertyToChild(Device device, Msg react)
        {
            var child = device.FindChild(react.SourceType, react.SourceId);
            if (child == null)
                return false;

            BacnetValue[] bacnetValues = null;
            BacnetPropertyIds prop = 0;
            switch (react.Action)
            {
                case "ACK_ALL":
                    bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) };
                    prop = BacnetPropertyIds.PROP_PRESENT_VALUE;
                    break;
                case "ALARM_DELAY_OFF":
                    bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 6) };
                    prop = BacnetPropertyIds.PROP_PRESENT_VALUE;
                    break;
                case "RESET_ALL":
                    bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) };
                    prop = BacnetPropertyIds.PROP_PRESENT_VALUE;
                    break;
                case "SILENCE_ALL":
                    bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 4) };
                    prop = BacnetPropertyIds.PROP_PRESENT_VALUE;
                    break;
                case "UNSILENCE_ALL":
                    bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) };
                    prop = BacnetPropertyIds.PROP_PRESENT_VALUE;
                    break;
                case "ENABLE_BCNT":
                case "DISABLE_BCNT":
                    bacnetValues = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, react.Action == "ENABLE_BCNT" ? 1 : 0) };
                    prop = BacnetPropertyIds.PROP_MODE;
                    break;
                default:
                    Program.Log.InfoFormat("Unknown react: {0}", react.Action);
                    return false;
            }

            var bacnetAddress = device.GetBacnetAddress();
            if (bacnetAddress == null)
                return false;

            BacnetObjectId bacnetObjectId;
            try
            {
                uint instance = child.GetParamAsUInt32("_command_id_instance").Value;
                uint type = child.GetParamAsUInt32("_command_id_type").Value;
                bacnetObjectId = new BacnetObjectId((BacnetObjectTypes)type, instance);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to obtain BacnetObjectId. Ex: {0}", ex.ToString());
                // Fallback: with no command id parameters, the write goes to the child object
                // itself.
                if (!child.TryGetBacnetObjectId(out bacnetObjectId))
                    return false;
            }
            try
            {
                _bacnetClient.WritePriority = 16;
                if (!_bacnetClient.WritePropertyRequest(bacnetAddress, bacnetObjectId, prop, bacnetValues))
                {
                    Program.Log.Info("Failed to WritePropertyRequest");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to WritePropertyRequest. Ex: {0}", ex.ToString());
                return false;
            }
            return true;
        }



        /// <summary>
        /// Replies to any Who-Is with an I-Am carrying the configured device id. If _params has no
        /// _device_id, it stays silent.
        /// </summary>
        private void _bacnetClient_OnWhoIs(BacnetClient sender, BacnetAddress adr, int lowLimit, int highLimit)
        {
            Program.Log.Info("OnWhoIs");
            //reply with Iam
            uint? deviceId = MsgHelper.GetParamUInt32(_params, "_device_id");
            if (deviceId.HasValue)
            {
                sender.Iam(deviceId.Value, BacnetSegmentations.SEGMENTATION_BOTH);
                Program.Log.Info("Iam");
            }
        }

        /// <summary>
        /// Renews child subscriptions of one panel in slices. Once _refresh_subscription_time_min
        /// minutes have passed, the cursor UpdateSubscriptionIdx is reset to 0. Each call then
        /// resumes from the cursor for at most about 500 ms and returns true when that budget runs
        /// out, leaving the cursor so the next pass continues. A child whose subscribe request is
        /// not answered is marked with a lost parent state, and the slice stops early but still
        /// returns false. If the minutes parameter is missing, the lifted comparison with null is
        /// false and no reset occurs.
        /// </summary>
        private bool updateChildSubscriptions(Device device)
        {
            // Example: a value of 10 minutes gives 600 s between full passes over the children.
            double? needUpdateChildSubscriptionSec = (double?)(MsgHelper.GetParamUInt32(_params, "_refresh_subscription_time_min") * 60u);
            if ((DateTime.Now - device.UpdateChildSubscription).TotalSeconds > needUpdateChildSubscriptionSec)
            {
                Program.Log.InfoFormat("Need to refresh subscriptions to device {0}", device.IntellectId);
                device.UpdateChildSubscription = DateTime.Now;
                device.UpdateSubscriptionIdx = 0;
            }
            if (device.UpdateSubscriptionIdx != device.Children.Count)
            {
                Program.Log.InfoFormat("Need to finish subscription. Device: {0} Idx: {1} Count: {2}", device.IntellectId, device.UpdateSubscriptionIdx, device.Children.Count);
                var startTime = DateTime.Now;
                for (int i = device.UpdateSubscriptionIdx; i < device.Children.Count; i++)
                {
                    if ((DateTime.Now - startTime).TotalMilliseconds > 500)
                        return true;
                    // Each child is taken at the cursor, which then advances, so a child that
                    // times out is not retried until the next pass.
                    var child = device.Children[device.UpdateSubscriptionIdx];
                    device.UpdateSubscriptionIdx++;
                    if (child.Subscribe)
                    {
                        bool timeout;
                        subscribeToChild(device.GetBacnetAddress(), child, out timeout);
                        if (timeout)
                        { //next iteration is after timout
                            child.UpdateParentState(false);
                            break;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Runs only while the link is up. Each panel subscription is renewed first, and the result
        /// is pushed to all of its children so their observed state follows the panel's. The child
        /// refresh runs only for panels that subscribed, and only until one panel reports that its
        /// 500 ms budget ran out. After that, the remaining panels get their own subscription
        /// renewed but their children wait for the next pass.
        /// </summary>
        private void updateSubscriptions()
        {
            if (_linkState != LinkState.LINK_SET)
                return;
            if (_devices.Count > 0)
            {
                bool subscribeTimeout = false;//we dont need to tey to send subscribtion messages in case of timeout. each next iteration skips all the children
                foreach (Device device in _devices.Values)
                {
                    var res = subscribeToDevice(device);
                    //child observable variable depends on device state
                    device.Children.ForEach(ch => ch.UpdateParentState(res));
                    if (res && !subscribeTimeout)
                        subscribeTimeout = updateChildSubscriptions(device);
                }
            }
        }

        /// <summary>
        /// The requested lifetime is twice _refresh_subscription_time_sec, as subscribe doubles it.
        /// On failure the panel's present value is set to NOT_STARTED, which is what
        /// handleChildReact checks before subscribing children.
        /// </summary>
        private bool subscribeToDevice(Device device)
        {
            bool _;
            if (subscribe(device.GetBacnetAddress(), device, out _, MsgHelper.GetParamUInt32(_params, "_refresh_subscription_time_sec").Value))
            {
                Program.Log.DebugFormat("Subscribe - OK. Device: {0}", device.ToString());
                return true;
            }
            device.UpdatePresentValue(PropPresentValue.NOT_STARTED);
            Program.Log.InfoFormat("Failed to subscribe. Device: {0}", device.ToString());
            return false;
        }

        /// <summary>
        /// The child lifetime is based on minutes: with 10 it passes 600, and subscribe requests
        /// 1200 s. The child's present value becomes OK or NOT_STARTED depending on the outcome.
        /// </summary>
        private bool subscribeToChild(BacnetAddress bacnetAddress, Child child, out bool timeout)
        {
            if (subscribe(bacnetAddress, child, out timeout, MsgHelper.GetParamUInt32(_params, "_refresh_subscription_time_min").Value * 60))
            {
                child.UpdatePresentValue(PropPresentValue.OK);
                Program.Log.DebugFormat("Subscribe - OK. Child: {0}", child.ToString());
                return true;
            }
            child.UpdatePresentValue(PropPresentValue.NOT_STARTED);
            Program.Log.InfoFormat("Failed to subscribe. Child: {0}", child.ToString());
            return false;
        }

        /// <summary>
        /// Sends one COV subscription with the doubled lifetime, after checking the link, the
        /// address and the object id. The object keeps the same subscriber id on every renewal, so
        /// a renewal refreshes the existing subscription rather than adding a new one. timeout is
        /// set only when the request returns false. A thrown exception returns false with timeout
        /// left false, so updateChildSubscriptions keeps going after it.
        /// </summary>
        private bool subscribe(BacnetAddress bacnetAddress, BaseCerberusObject bacnetObject, out bool timeout, uint refreshSubscriptionTimeSec)
        {
            timeout = false;
            if (_linkState != LinkState.LINK_SET)
            {
                Program.Log.Info("Link lost");
                return false;
            }
            if (bacnetAddress == null)
            {
                Program.Log.InfoFormat("Wrong arguments. BacnetAddress: {0}", bacnetAddress);
                return false;
            }
            BacnetObjectId bacObjId;
            if (!bacnetObject.TryGetBacnetObjectId(out bacObjId))
            {
                Program.Log.InfoFormat("Wrong arguments. BacnetObjectId: {0}", bacObjId);
                return false;
            }
            try
            {
                if (!bacnetObject.SubscriptionId.HasValue)
                    bacnetObject.SubscriptionId = ++_nextSubscriptionId;
                // Arguments after the id: cancel is false, issue-confirmed is false, then the
                // lifetime in seconds.
                if (!_bacnetClient.SubscribeCOVRequest(bacnetAddress, bacObjId, bacnetObject.SubscriptionId.Value, false, false, refreshSubscriptionTimeSec * 2))
                {
                    timeout = true;
                    Program.Log.InfoFormat("Failed to SubscribeCOVRequest. BacnetObjectId: {0}", bacObjId);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to SubscribeCOVRequest. BacnetObjectId: {0} Ex: {1}", bacObjId.ToString(), ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at once when there is no subscription id, because there is nothing to
        /// cancel. The id is cleared only after a successful cancel, so a failed cancel can be
        /// retried.
        /// </summary>
        private bool unsubscribe(Device device)
        {
            if (!device.SubscriptionId.HasValue)
                return true;
            if (unsubscribe(device.GetBacnetAddress(), device, device.SubscriptionId.Value))
            {
                device.SubscriptionId = null;
                Program.Log.DebugFormat("Unsubscribe - OK. Device: {0}", device.ToString());
                return true;
            }
            Program.Log.InfoFormat("Failed to unsubscribe. Device: {0}", device.ToString());
            return false;
        }

        private bool unsubscribe(BacnetAddress bacnetAddress, Child child)
        {
            if (!child.SubscriptionId.HasValue)
                return true;
            if (unsubscribe(bacnetAddress, child, child.SubscriptionId.Value))
            {
                child.SubscriptionId = null;
                Program.Log.DebugFormat("Unsubscribe - OK. Child: {0}", child.ToString());
                return true;
            }
            Program.Log.InfoFormat("Failed to unsubscribe. Child: {0}", child.ToString());
            return false;
        }


        /// <summary>
        /// Cancels a subscription by sending the same request with cancel set to true and a
        /// lifetime of 0. Like subscribe, it refuses when the link is down or the address or object
        /// id is missing.
        /// </summary>
        private bool unsubscribe(BacnetAddress bacnetAddress, BaseCerberusObject bacnetProperty, uint subscriptionId)
        {
            if (_linkState != LinkState.LINK_SET)
            {
                Program.Log.Info("Link lost");
                return false;
            }
            if (bacnetAddress == null)
            {
                Program.Log.InfoFormat("Wrong arguments. BacnetAddress: {0}", bacnetAddress);
                return false;
            }
            BacnetObjectId bacObjId;
            if (!bacnetProperty.TryGetBacnetObjectId(out bacObjId))
            {
                Program.Log.InfoFormat("Wrong arguments. BacObjId: {0}", bacObjId);
                return false;
            }
            try
            {
                if (!_bacnetClient.SubscribeCOVRequest(bacnetAddress, bacObjId, subscriptionId, true, false, 0))
                {
                    Program.Log.InfoFormat("Failed to SubscribeCOVRequest. BacnetObjectId: {0}", bacObjId);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to SubscribeCOVRequest. BacnetObjectId: {0} Ex: {1}", bacObjId.ToString(), ex.ToString());
                return false;
            }
            return true;
        }


        private Device findChildParentDevice(string deviceId)
        {
            Device device;
            if (_devices.TryGetValue(deviceId, out device))
                return device;
            return null;
        }

        /// <summary>
        /// Discovers a panel's object tree and emits create messages. It fetches the device
        /// object's object list and reads every entry's name. SV_PANEL heads build the panel
        /// record, and SV_AREA_FIRE_DETECTION heads collect areas and their descendants. Any read
        /// or parse failure aborts with false, and nothing is sent. The panel create goes out
        /// first, then the collected children in discovery order.
        /// </summary>
        private bool readDeviceChildren(Msg react, bool updateNames)
        {
            sendCmdStartEvent(react);
            if (_linkState != LinkState.LINK_SET)
                return false;

            Device device;
            if (!_devices.TryGetValue(react.SourceId, out device))
                return false;
            uint? deviceId = device.GetParamAsUInt32("_device_id");
            if (!deviceId.HasValue)
                return false;

            // The address is built from the panel's own _ip and _port parameters, not from the
            // address the panel's subscriptions use.
            string tcpEndPointAddress = string.Format("{0}:{1}", device.GetParam("_ip"), device.GetParam("_port"));
            BacnetAddress bacnetAddress;
            try
            {
                bacnetAddress = new BacnetAddress(BacnetAddressTypes.IP, tcpEndPointAddress);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to create bacnetAddress. Ex: {0}", ex.ToString());
                return false;
            }
            var objId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId.Value);
            IList<BacnetValue> childrenObjIds;
            if (!readPropObjectList(bacnetAddress, objId, out childrenObjIds))
                return false;

            List<KeyValuePair<BacnetObjectId, string>> childrenObjIdsNames;
            if (!readPropObjectName(bacnetAddress, childrenObjIds, out childrenObjIdsNames))
                return false;


            //SV_PANEL/LOCAL/1/SV_AREA_FIRE_DETECTION/SV_SECTION/SV_ZONE/LP_SENSOR/*_*/CONFIGURED

            ObjToCreate panelChild = null;
            List<ObjToCreate> objChild = new List<ObjToCreate>();
            foreach (var obj in childrenObjIdsNames)
            {
                if (obj.Value.StartsWith("SV_PANEL"))
                {
                    // If several SV_PANEL heads are present, the last successful one sets
                    // panelChild.
                    if (readSvPanelStructure(bacnetAddress, obj, device.IntellectId, out panelChild))
                    {
                        continue;
                    }
                    else
                        return false;
                }
                else if (obj.Value.StartsWith("SV_AREA_FIRE_DETECTION"))
                {
                    // Host ids of areas, sections, zones and sensors are prefixed with the panel's
                    // parent_id parameter, while the area's parent is the panel's own id.
                    if (readSvAreaFireDetection(bacnetAddress, obj.Key, obj.Value, objChild, device.IntellectId, device.GetParam("parent_id")))
                    {
                        continue;
                    }
                    else
                        return false;
                }
                Program.Log.DebugFormat("Skip head element: {0}", obj.Value);
            }
            // Without an SV_PANEL head carrying an LZ_PANEL entry, discovery fails even if areas
            // were found.
            if (panelChild == null)
                return false;
            _messageSender.SendEvent(panelChild.ToCreateMsg(updateNames));
            foreach (var child in objChild)
                _messageSender.SendEvent(child.ToCreateMsg(updateNames));
            return true;
        }

        /// <summary>
        /// Reads an area view's subordinates, which are sorted by object id, and takes each name by
        /// its prefix. LZ_AREA_FIRE_DETECTION fills the area record, SV_SECTION recurses with the
        /// current area id as parent, and SV_BACNET_BLOCK_CMD adds the command object to the same
        /// record. Other names are ignored. The record instance is shared, so a command id found
        /// after the record was added still reaches it.
        /// </summary>
        private bool readSvAreaFireDetection(BacnetAddress bacnetAddress, BacnetObjectId svAreaId, string svAreaName, List<ObjToCreate> objs, string panelIntellectId, string rootId)
        {
            IList<BacnetValue> areas;
            if (!readPropStructuredObjectList(bacnetAddress, svAreaId, out areas))
                return false;

            List<KeyValuePair<BacnetObjectId, string>> areasNames;
            if (!readPropObjectName(bacnetAddress, areas, out areasNames))
                return false;

            string areaIntellectId = null;
            var obj = new ObjToCreate();
            foreach (var area in areasNames)
            {
                if (area.Value.StartsWith("LZ_AREA_FIRE_DETECTION"))
                {
                    // Example: "LZ_AREA_FIRE_DETECTION/5/X" splits on '_' and '/' into ["5","X"],
                    // giving the id "<rootId>.5".
                    var devList = area.Value.Substring("LZ_AREA_FIRE_DETECTION".Length).Split(new[] { '_', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    areaIntellectId = string.Format("{0}.{1}", rootId, devList[0]);
                    string description;
                    if (!readDescription(bacnetAddress, area.Key, out description))
                        return false;
                    obj.ObjectIdType = area.Key.Type;
                    obj.ObjectIdInstance = area.Key.Instance;
                    obj.IntellectType = "CERBERUSPRO_AREA_FIRE_DETECTION";
                    obj.IntellectId = areaIntellectId;
                    obj.ParentIntellectId = panelIntellectId;
                    obj.ObjectDescription = description;
                    obj.ObjectName = area.Value;
                    objs.Add(obj);
                    continue;
                }
                if (area.Value.StartsWith("SV_SECTION"))
                {
                    if (!readSvSection(bacnetAddress, area.Key, area.Value, objs, areaIntellectId, rootId))
                        return false;
                    continue;
                }
                if (area.Value.StartsWith("SV_BACNET_BLOCK_CMD"))
                {
                    IList<BacnetValue> areaChildrenObjIds;
                    if (!readPropStructuredObjectList(bacnetAddress, area.Key, out areaChildrenObjIds))
                    {
                        Program.Log.Info("Failed to read device command children");
                        return false;
                    }
                    // The command block must hold exactly one subordinate, and it must be an
                    // object id. Otherwise the whole discovery is rejected.
                    if (areaChildrenObjIds.Count != 1)
                    {
                        Program.Log.Info("Wrong count of command children");
                        return false;
                    }

                    if (areaChildrenObjIds[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID)
                    {
                        Program.Log.InfoFormat("Wrong Tag: {0}. Expected: {1}", areaChildrenObjIds[0].Tag, BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID);
                        return false;
                    }
                    BacnetObjectId dev = (BacnetObjectId)areaChildrenObjIds[0].Value;
                    obj.CommandIdInstance = dev.Instance;
                    obj.CommandIdType = dev.Type;
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern one level down. LZ_SECTION creates a section under the area id, and SV_ZONE
        /// recurses with the most recent section id as parent. A SV_ZONE met before any LZ_SECTION
        /// gets a null parent.
        /// </summary>
        private bool readSvSection(BacnetAddress bacnetAddress, BacnetObjectId svSectionId, string svSectionName, List<ObjToCreate> objs, string areaIntellectId, string rootId)
        {
            IList<BacnetValue> sections;
            if (!readPropStructuredObjectList(bacnetAddress, svSectionId, out sections))
                return false;

            List<KeyValuePair<BacnetObjectId, string>> sectionsNames;
            if (!readPropObjectName(bacnetAddress, sections, out sectionsNames))
                return false;

            string sectionIntellectId = null;
            foreach (var section in sectionsNames)
            {
                if (section.Value.StartsWith("LZ_SECTION"))
                {
                    // Example: "LZ_SECTION_12/A" gives ["12","A"] and the id "<rootId>.12".
                    var devList = section.Value.Substring("LZ_SECTION".Length).Split(new[] { '_', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    sectionIntellectId = string.Format("{0}.{1}", rootId, devList[0]);
                    string description;
                    if (!readDescription(bacnetAddress, section.Key, out description))
                        return false;
                    objs.Add(new ObjToCreate { ObjectIdType = section.Key.type, ObjectIdInstance = section.Key.Instance, IntellectType = "CERBERUSPRO_SECTION", IntellectId = sectionIntellectId, ParentIntellectId = areaIntellectId, ObjectDescription = description, ObjectName = section.Value });
                }
                else if (section.Value.StartsWith("SV_ZONE"))
                {
                    if (!readSvZone(bacnetAddress, section.Key, section.Value, objs, sectionIntellectId, rootId))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// LZ_ZONE creates a zone under the section, and SV_SENSOR recurses with the most recent
        /// zone id as parent.
        /// </summary>
        private bool readSvZone(BacnetAddress bacnetAddress, BacnetObjectId svZoneId, string svZoneName, List<ObjToCreate> objs, string sectionIntellectId, string rootId)
        {
            IList<BacnetValue> zones;
            if (!readPropStructuredObjectList(bacnetAddress, svZoneId, out zones))
                return false;

            List<KeyValuePair<BacnetObjectId, string>> zonesNames;
            if (!readPropObjectName(bacnetAddress, zones, out zonesNames))
                return false;

            string zoneIntellectId = null;
            foreach (var zone in zonesNames)
            {
                if (zone.Value.StartsWith("LZ_ZONE"))
                {
                    var devList = zone.Value.Substring("LZ_ZONE".Length).Split(new[] { '_', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    zoneIntellectId = string.Format("{0}.{1}", rootId, devList[0]);
                    string description;
                    if (!readDescription(bacnetAddress, zone.Key, out description))
                        return false;
                    objs.Add(new ObjToCreate { ObjectIdType = zone.Key.type, ObjectIdInstance = zone.Key.Instance, IntellectType = "CERBERUSPRO_ZONE", IntellectId = zoneIntellectId, ParentIntellectId = sectionIntellectId, ObjectDescription = description, ObjectName = zone.Value });
                    continue;
                }
                if (zone.Value.StartsWith("SV_SENSOR"))
                {
                    if (!readSvSensor(bacnetAddress, zone.Key, zone.Value, objs, zoneIntellectId, rootId))
                        return false;
                    continue;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates one sensor record per LP_SENSOR entry. Entries with other names are skipped.
        /// </summary>
        private bool readSvSensor(BacnetAddress bacnetAddress, BacnetObjectId svSensorId, string svSensorName, List<ObjToCreate> objs, string zoneIntellectId, string rootId)
        {
            IList<BacnetValue> sensors;
            if (!readPropStructuredObjectList(bacnetAddress, svSensorId, out sensors))
                return false;

            List<KeyValuePair<BacnetObjectId, string>> sensorsNames;
            if (!readPropObjectName(bacnetAddress, sensors, out sensorsNames))
                return false;

            foreach (var sensor in sensorsNames)
            {
                if (sensor.Value.StartsWith("LP_SENSOR"))
                {
                    var devList = sensor.Value.Substring("LP_SENSOR".Length).Split(new[] { '_', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    // The id uses the fourth and third parts from the end. Example:
                    // "LP_SENSOR_AUTOMATIC/3/7/A/B" splits into ["AUTOMATIC","3","7","A","B"],
                    // giving "<rootId>.3.7" and marker CPRO_DET_OPT. A name with fewer than four
                    // parts throws here.
                    string sensorIntellectId = string.Format("{0}.{1}.{2}", rootId, devList[devList.Length - 4], devList[devList.Length - 3]);
                    string description;
                    if (!readDescription(bacnetAddress, sensor.Key, out description))
                        return false;
                    string marker = string.Empty;
                    // The first part chooses the marker. Any other value leaves it empty, and
                    // ToCreateMsg then omits _marker.
                    switch (devList[0])
                    {
                        case "AUTOMATIC":
                            marker = "CPRO_DET_OPT";
                            break;
                        case "MANUAL":
                            marker = "CPRO_DET_MCP";
                            break;
                        case "INPUT":
                            marker = "CPRO_IN";
                            break;
                    }
                    objs.Add(new ObjToCreate
                    {
                        ObjectIdType = sensor.Key.type,
                        ObjectIdInstance = sensor.Key.Instance,
                        IntellectType = "CERBERUSPRO_SENSOR",
                        IntellectId = sensorIntellectId,
                        ParentIntellectId = zoneIntellectId,
                        ObjectDescription = description,
                        ObjectName = sensor.Value,
                        Marker = marker
                    });
                    continue;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the panel record from an SV_PANEL head. The name after the prefix must split into
        /// exactly three parts: "SV_PANEL/X/Y/Z" passes, "SV_PANEL/X/Y" fails. Among its
        /// subordinates, LZ_PANEL provides the object id and description, and SV_BACNET_BLOCK_CMD
        /// provides the command object. It returns true only if an LZ_PANEL entry was seen, with
        /// the root _params.SourceId as parent.
        /// </summary>
        private bool readSvPanelStructure(BacnetAddress bacnetAddress, KeyValuePair<BacnetObjectId, string> head, string intellectId, out ObjToCreate obj)
        {
            obj = null;
            var devList = head.Value.Substring("SV_PANEL".Length).Split(new[] { '_', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (devList.Length != 3)
            {
                Program.Log.InfoFormat("Wrong head name: {0}", head.Value);
                return false;
            }
            IList<BacnetValue> panelChildrenObjIds;
            if (!readPropStructuredObjectList(bacnetAddress, head.Key, out panelChildrenObjIds))
            {
                Program.Log.InfoFormat("Failed to read device children");
                return false;
            }
            List<KeyValuePair<BacnetObjectId, string>> panelChildrenNames;
            if (!readPropObjectName(bacnetAddress, panelChildrenObjIds, out panelChildrenNames))
            {
                Program.Log.Info("Failed to read panelchildren names");
                return false;
            }
            obj = new ObjToCreate();
            bool ret = false;
            foreach (var panelChild in panelChildrenNames)
            {
                if (panelChild.Value.StartsWith("LZ_PANEL"))
                {
                    string description;
                    if (!readDescription(bacnetAddress, panelChild.Key, out description))
                        return false;
                    obj.ObjectIdType = panelChild.Key.Type;
                    obj.ObjectIdInstance = panelChild.Key.Instance;
                    obj.IntellectType = "CERBERUSPRO_DEVICE";
                    obj.IntellectId = intellectId;
                    obj.ParentIntellectId = _params.SourceId;
                    obj.ObjectDescription = description;
                    obj.ObjectName = panelChild.Value;
                    ret = true;
                }
                else if (panelChild.Value.StartsWith("SV_BACNET_BLOCK_CMD"))
                {
                    IList<BacnetValue> panelChildChildrenObjIds;
                    if (!readPropStructuredObjectList(bacnetAddress, panelChild.Key, out panelChildChildrenObjIds))
                    {
                        Program.Log.Info("Failed to read device command children");
                        return false;
                    }
                    if (panelChildChildrenObjIds.Count != 1)
                    {
                        Program.Log.Info("Wrong count of command children");
                        return false;
                    }

                    if (panelChildChildrenObjIds[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID)
                    {
                        Program.Log.InfoFormat("Wrong Tag: {0}. Expected: {1}", panelChildChildrenObjIds[0].Tag, BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID);
                        return false;
                    }
                    BacnetObjectId dev = (BacnetObjectId)panelChildChildrenObjIds[0].Value;
                    obj.CommandIdInstance = dev.Instance;
                    obj.CommandIdType = dev.Type;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads PROP_DESCRIPTION without an array index, taking the first value as a string or
        /// null when empty. An exception is logged but still returns true with a null description,
        /// so discovery continues. Only a false return from the request, which the library uses
        /// when no answer arrives, returns false and aborts.
        /// </summary>
        private bool readDescription(BacnetAddress bacnetAddress, BacnetObjectId bacnetObjId, out string description)
        {
            IList<BacnetValue> values;
            const byte invokeId = 0;
            const uint arrayIndex = uint.MaxValue;
            try
            {
                if (_bacnetClient.ReadPropertyRequest(bacnetAddress, bacnetObjId, BacnetPropertyIds.PROP_DESCRIPTION, out values, invokeId, arrayIndex))
                {
                    description = (values != null && values.Count > 0) ? ((BacnetValue)values[0]).Value.ToString() : null;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to read description. Object: {0} Ex: {1}", bacnetObjId.ToString(), ex.ToString());
                description = null;
                return true;
            }
            description = null;
            return false;
        }

        /// <summary>
        /// Resolves each object id to its name, rejecting the whole list on any non-object-id
        /// entry, a malformed reply or an exception. An object whose name request returns false is
        /// only logged and left out, so the result can be shorter than the input. The pairs are
        /// sorted by object id, and the discovery walkers iterate in that order.
        /// </summary>
        private bool readPropObjectName(BacnetAddress bacnetAddress, IList<BacnetValue> bacnetValueList, out List<KeyValuePair<BacnetObjectId, string>> bacnetObjectId2Name)
        {
            bacnetObjectId2Name = new List<KeyValuePair<BacnetObjectId, string>>();
            foreach (BacnetValue propValue in bacnetValueList)
            {
                if (propValue.Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID)
                {
                    Program.Log.InfoFormat("Wrong Tag: {0}. Expected: {1}", propValue.Tag, BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID);
                    return false;
                }
                BacnetObjectId bacnetObjId = (BacnetObjectId)propValue.Value;
                try
                {
                    IList<BacnetValue> objNameObject;
                    const byte invokeId = 0;
                    const uint arrayIndex = uint.MaxValue;
                    if (!_bacnetClient.ReadPropertyRequest(bacnetAddress, bacnetObjId, BacnetPropertyIds.PROP_OBJECT_NAME, out objNameObject, invokeId, arrayIndex))
                    {
                        Program.Log.InfoFormat("Failed to object name. Timeout. Object: {0}", bacnetObjId.ToString());
                    }
                    else
                    {
                        if (objNameObject == null || objNameObject.Count != 1 || objNameObject[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING)
                        {
                            Program.Log.Info("Wrong data");
                            return false;
                        }
                        string objName = (string)objNameObject[0].Value;
                        bacnetObjectId2Name.Add(new KeyValuePair<BacnetObjectId, string>(bacnetObjId, objName));
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.InfoFormat("Failed to read object name. Ex: {0}", ex.Message);
                    return false;
                }
            }
            bacnetObjectId2Name.Sort((x1, x2) => x1.Key.CompareTo(x2.Key));
            return true;
        }

        /// <summary>
        /// Reads PROP_OBJECT_LIST of the device object. If the first attempt fails or throws, it
        /// waits 3 s on the worker thread and tries exactly once more, and the second result
        /// decides.
        /// </summary>
        private bool readPropObjectList(BacnetAddress bacnetAddress, BacnetObjectId deviceObjectId, out IList<BacnetValue> bacnetValueList)
        {
            try
            {
                const byte invokeId = 0;
                const uint arrayIndex = uint.MaxValue;
                if (!_bacnetClient.ReadPropertyRequest(bacnetAddress, deviceObjectId, BacnetPropertyIds.PROP_OBJECT_LIST, out bacnetValueList, invokeId, arrayIndex))
                {
                    Program.Log.Info("Failed to ReadPropertyRequest. Timeout");
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to ReadPropertyRequest: {0}", ex.ToString());
                bacnetValueList = null;
            }
            // The 3 s pause blocks the worker thread, so queued messages and subscription renewal
            // wait during it.
            Thread.Sleep(3000);
            try
            {
                const byte invokeId = 0;
                const uint arrayIndex = uint.MaxValue;
                if (!_bacnetClient.ReadPropertyRequest(bacnetAddress, deviceObjectId, BacnetPropertyIds.PROP_OBJECT_LIST, out bacnetValueList, invokeId, arrayIndex))
                {
                    Program.Log.Info("Failed to ReadPropertyRequest. Timeout");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to ReadPropertyRequest: {0}", ex.ToString());
                bacnetValueList = null;
                return false;
            }
        }

        /// <summary>
        /// Reads PROP_SUBORDINATE_LIST of a structured-view object in a single attempt, with no
        /// retry. A timeout or exception returns false.
        /// </summary>
        private bool readPropStructuredObjectList(BacnetAddress bacnetAddress, BacnetObjectId deviceObjectId, out IList<BacnetValue> bacnetValueList)
        {
            try
            {
                const byte invokeId = 0;
                const uint arrayIndex = uint.MaxValue;
                if (!_bacnetClient.ReadPropertyRequest(bacnetAddress, deviceObjectId, BacnetPropertyIds.PROP_SUBORDINATE_LIST, out bacnetValueList, invokeId, arrayIndex))
                {
                    Program.Log.Info("Failed to ReadPropertyRequest. Timeout");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to ReadPropertyRequest: {0}", ex.ToString());
                bacnetValueList = null;
                return false;
            }
        }
    }
}
