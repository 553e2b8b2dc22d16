// Stand-in for a BACnet/IP device on loopback (none can be had here): by default the fire panel
// in panel.xml that 034_QuadeDorCerberusProRun reads; 003_QuadeDor finds and reads it the same way.
// Built on the stand-in stack stubs/BACnet. It serves the objects of a storage file
// (--storage, default panel.xml beside the exe) at --ip (127.0.0.2) --port (47808): answers
// Who-Is with I-Am, ReadProperty, ReadPropertyMultiple, WriteProperty and SubscribeCOV, keeps the
// subscriptions and notifies them (present value and status flags) on subscribing and on each
// change. Each request is printed. Standard input: "set OBJECT (TYPE:n or name) VALUE [FLAGS]"
// sets a present value (and status flags, e.g. 1000 = in alarm); "sleep N" pauses N ms; "#" a comment.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.BACnet;
using System.IO.BACnet.Storage;
using System.Linq;
using System.Threading;

namespace BACnetDevice
{
    static class Program
    {
        class Subscription
        {
            public BacnetAddress Address;
            public uint Process;
            public BacnetObjectId Object;
            public bool Confirmed;
            public DateTime? Ends;
        }

        static DeviceStorage _storage;
        static BacnetClient _client;
        static readonly List<Subscription> _subscriptions = new List<Subscription>();

        static int Main(string[] args)
        {
            string ip = "127.0.0.2", storage = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "panel.xml");
            int port = 47808;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--ip") ip = args[i + 1];
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--storage") storage = args[i + 1];
            }
            _storage = DeviceStorage.Load(storage);
            _client = new BacnetClient(new BacnetIpUdpProtocolTransport(port, true, false, 1472, ip));
            _client.OnWhoIs += (sender, adr, low, high) =>
            {
                Console.WriteLine("<- WhoIs {0} {1}..{2}", adr, low, high);
                if ((low < 0 || _storage.DeviceId >= low) && (high < 0 || _storage.DeviceId <= high))
                    sender.Iam(_storage.DeviceId, BacnetSegmentations.SEGMENTATION_NONE);
            };
            _client.OnReadPropertyRequest += onReadProperty;
            _client.OnReadPropertyMultipleRequest += onReadPropertyMultiple;
            _client.OnWritePropertyRequest += onWriteProperty;
            _client.OnSubscribeCOV += onSubscribeCOV;
            _client.Start();
            Console.WriteLine("device {0} at {1}:{2}", _storage.DeviceId, ip, port);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words[0] == "sleep" && words.Length > 1) Thread.Sleep(int.Parse(words[1]));
                else if (words[0] == "set" && words.Length > 2) set(words[1], words[2], words.Length > 3 ? words[3] : null);
                else Console.WriteLine("?? " + line);
            }
            _client.Dispose();
            return 0;
        }

        static void onReadProperty(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments)
        {
            Console.WriteLine("<- ReadProperty {0} {1}{2}", objectId, property, property.propertyArrayIndex == uint.MaxValue ? "" : "[" + property.propertyArrayIndex + "]");
            IList<BacnetValue> value;
            if (_storage.ReadProperty(objectId, property.GetPropertyId(), property.propertyArrayIndex, out value) == DeviceStorage.ErrorCodes.Good)
                sender.ReadPropertyResponse(adr, invokeId, sender.GetSegmentBuffer(maxSegments), objectId, property, value);
            else
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_UNKNOWN_PROPERTY);
        }

        static void onReadPropertyMultiple(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments)
        {
            var results = new List<BacnetReadAccessResult>();
            foreach (var p in properties)
            {
                Console.WriteLine("<- ReadPropertyMultiple {0} {1}", p.objectIdentifier, string.Join(",", p.propertyReferences));
                IList<BacnetPropertyValue> values;
                if (p.propertyReferences.Count == 1 && p.propertyReferences[0].GetPropertyId() == BacnetPropertyIds.PROP_ALL)
                {
                    if (!_storage.ReadPropertyAll(p.objectIdentifier, out values))
                    {
                        sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                        return;
                    }
                }
                else
                    _storage.ReadPropertyMultiple(p.objectIdentifier, p.propertyReferences, out values);
                results.Add(new BacnetReadAccessResult(p.objectIdentifier, values));
            }
            sender.ReadPropertyMultipleResponse(adr, invokeId, sender.GetSegmentBuffer(maxSegments), results);
        }

        static void onWriteProperty(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyValue value, BacnetMaxSegments maxSegments)
        {
            Console.WriteLine("<- WriteProperty {0} {1} = {2} (priority {3})", objectId, value.property, string.Join(",", value.value), value.priority);
            if (_storage.WriteProperty(objectId, value.property.GetPropertyId(), value.property.propertyArrayIndex, value.value) != DeviceStorage.ErrorCodes.Good)
            {
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_WRITE_ACCESS_DENIED);
                return;
            }
            sender.SimpleAckResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId);
            notify(objectId);
        }

        static void onSubscribeCOV(BacnetClient sender, BacnetAddress adr, byte invokeId, uint process, BacnetObjectId objectId, bool cancel, bool confirmed, uint lifetime, BacnetMaxSegments maxSegments)
        {
            Console.WriteLine("<- SubscribeCOV {0} process {1} {2}", objectId, process, cancel ? "cancel" : "lifetime " + lifetime + " s");
            if (!_storage.Objects.Any(o => o.Type == objectId.type && o.Instance == objectId.instance))
            {
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId, BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                return;
            }
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Address.Equals(adr) && s.Process == process && s.Object == objectId);
                if (!cancel)
                    _subscriptions.Add(new Subscription { Address = adr, Process = process, Object = objectId, Confirmed = confirmed, Ends = lifetime == 0 ? (DateTime?)null : DateTime.Now.AddSeconds(lifetime) });
            }
            sender.SimpleAckResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId);
            if (!cancel) notify(objectId, process);
        }

        static void set(string name, string value, string flags)
        {
            var obj = name.Contains(":")
                ? _storage.Objects.FirstOrDefault(o => new BacnetObjectId(o.Type, o.Instance).ToString() == name)
                : _storage.Objects.FirstOrDefault(o => o.Properties.Any(p => p.Id == BacnetPropertyIds.PROP_OBJECT_NAME && p.Value.Contains(name)));
            if (obj == null) { Console.WriteLine("?? no object " + name); return; }
            var id = new BacnetObjectId(obj.Type, obj.Instance);
            _storage.WriteProperty(id, BacnetPropertyIds.PROP_PRESENT_VALUE, uint.MaxValue, new[] { new BacnetValue(value) });
            if (flags != null)
                _storage.WriteProperty(id, BacnetPropertyIds.PROP_STATUS_FLAGS, uint.MaxValue, new[] { new BacnetValue(flags) });
            Console.WriteLine("set {0} = {1}", id, value);
            notify(id);
        }

        /// <summary>Present value and status flags to the object's subscribers (or to one of them).</summary>
        static void notify(BacnetObjectId objectId, uint? process = null)
        {
            var values = new List<BacnetPropertyValue>();
            foreach (var property in new[] { BacnetPropertyIds.PROP_PRESENT_VALUE, BacnetPropertyIds.PROP_STATUS_FLAGS })
            {
                IList<BacnetValue> value;
                if (_storage.ReadProperty(objectId, property, uint.MaxValue, out value) == DeviceStorage.ErrorCodes.Good)
                    values.Add(new BacnetPropertyValue { property = new BacnetPropertyReference((uint)property, uint.MaxValue), value = value });
            }
            List<Subscription> targets;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Ends < DateTime.Now);
                targets = _subscriptions.Where(s => s.Object == objectId && (process == null || s.Process == process)).ToList();
            }
            foreach (var s in targets)
            {
                uint remaining = s.Ends.HasValue ? (uint)(s.Ends.Value - DateTime.Now).TotalSeconds : 0;
                bool sent = _client.Notify(s.Address, s.Process, _storage.DeviceId, objectId, remaining, s.Confirmed, values);
                Console.WriteLine("-> COV {0} to {1} process {2}: {3}", objectId, s.Address, s.Process, sent ? string.Join(" ", values.Select(v => v.property + "=" + string.Join(",", v.value))) : "not confirmed");
            }
        }
    }
}
