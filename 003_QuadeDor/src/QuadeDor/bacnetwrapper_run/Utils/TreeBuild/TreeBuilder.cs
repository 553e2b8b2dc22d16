/*
 * Discovers BACnet/IP devices on the local IPv4 subnets and builds a SyncObject tree of devices,
 * their objects and each object's properties. Search marks the builder as running, then on a
 * background task starts a client on UDP port 47808, sends Who-Is to the directed broadcast
 * address of each up Ethernet interface, and arms a one-shot timer for the search time. Each new
 * I-Am reply queues a task that calls BuildDevice, which reads the device's object list and fills
 * each object through buildObject and buildProperty. When the timer fires, it stops listening,
 * waits for the queued tasks, disposes the client, raises Complete with the root and clears the
 * running flag. Progress and errors are reported through Process.
 */
using CSharpRunUtils.IntellectTree.Synchronization;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.bacnetwrapper_run.Utils.TreeBuild
{
    /// <summary>
    /// Построитель дерева.
    /// </summary>
    internal class TreeBuilder
    {
        /// <summary>
        /// Guarded by _lockRun. It is true from a successful Search until the timer callback or the
        /// startup failure path finishes, so any Search in between returns false.
        /// </summary>
        private bool _run;
        private object _lockRun = new object();

        /// <summary>
        /// Root "BACNET" node. Device tasks add children to it concurrently, so they lock on it.
        /// </summary>
        private SyncObject _result;
        private TaskCollection _taskCollection;
        /// <summary>
        /// Addresses that have already answered. Each address gets at most one build task per
        /// search.
        /// </summary>
        private HashSet<BacnetAddress> _bacnetAddressSet;
        /// <summary>
        /// One-shot timer that ends the search window.
        /// </summary>
        private Timer _timer;

        private BacnetClient _bacnetClient;

        /// <summary>
        /// Таблица свойств для каждого типа объектов.
        /// </summary>
        private Dictionary<BacnetObjectTypes, BacnetPropertyIds[]> _bacnetObjectProperties;

        /// <summary>
        /// Событие: Построитель дерева завершил работу.
        /// </summary>
        internal event EventHandler<TreeBuilderCompleteEventArgs> Complete;

        /// <summary>
        /// Событие: Сигнал построителя дерева.
        /// </summary>
        internal event EventHandler<TreeBuilderProcessEventArgs> Process;

        /// <summary>
        /// Выполняет поиск устройств.
        /// </summary>
        /// <param name="time">
        /// Время поиска.
        /// </param>
        /// <returns>
        /// Возвращает true - в случае успешного запуска, 
        /// false - в случае неудачного запуска или запущенного состояния.
        /// </returns>
        public bool Search(int time)
        {
            // The check and the set happen under one lock, so two concurrent callers cannot both
            // start a search.
            lock (_lockRun)
            {
                if (_run)
                    return false;
                _run = true;
            }
            // The rest runs on a background task, so Search returns at once. Failures there reach
            // callers only through Process and Complete, never through the return value.
            Task.Factory.StartNew(() =>
            {
                // All per-search state is created fresh, so results from an earlier run are not
                // reused.
                _result = new SyncObject("BACNET", null, null);
                _result.SyncOptions = SyncOptions.SyncChildren;

                _taskCollection = new TaskCollection();
                _bacnetAddressSet = new HashSet<BacnetAddress>();

                // Created with no due time, so it fires only after the Change call below.
                _timer = new Timer(timerCallback);

                // 47808 (0xBAC0) is the standard BACnet/IP UDP port.
                _bacnetClient = new BacnetClient(47808, 1000, 3);
                // Subscribed before Start and before any Who-Is, so no early reply is missed.
                _bacnetClient.OnIam += bacnetClientOnIam;
                try
                {
                    _bacnetClient.Start();

                    var broadcastAddresses = getAllBroadcastAddress(_bacnetClient);
                    // -1, -1 sets no device-instance limits, so every device that hears the
                    // broadcast is asked to answer.
                    foreach (var address in broadcastAddresses)
                        _bacnetClient.WhoIs(-1, -1, address);

                    // `time` is in milliseconds and counts from after the broadcasts. The infinite
                    // period makes the timer fire once.
                    _timer.Change(time, Timeout.Infinite);
                }
                catch (Exception e)
                {
                    // On failure the client is released and an error is reported. Complete is
                    // still raised with the empty root, so listeners waiting for it are not left
                    // hanging.
                    _bacnetClient.OnIam -= bacnetClientOnIam;
                    _bacnetClient.Dispose();

                    onProcess(TreeBuilderProcessEventArgs.MessageType.Error, e.Message,
                        new object[] { "BacnetClient" });
                    onComplete(_result);

                    // The fields are reset before the running flag is cleared, so the next Search
                    // starts from scratch.
                    _result = null;
                    _taskCollection = null;
                    _bacnetAddressSet = null;
                    _timer = null;

                    lock (_lockRun)
                        _run = false;
                }
            });
            return true;
        }

        /// <summary>
        /// Runs once on a thread-pool thread when the search time elapses.
        /// </summary>
        private void timerCallback(object obj)
        {
            _timer.Dispose();
            _timer = null;

            // Unsubscribing first stops new device tasks from being queued while the existing ones
            // are awaited.
            _bacnetClient.OnIam -= bacnetClientOnIam;
            try
            {
                // Blocks until every queued BuildDevice task ends. Faults surface as an
                // AggregateException, and only its first inner message is reported.
                _taskCollection.WaitAll();
            }
            catch (AggregateException e)
            {
                onProcess(TreeBuilderProcessEventArgs.MessageType.Error,
                    e.InnerException?.Message ?? e.Message, new object[] { "BacnetClient" });
            }

            // The client is disposed only after the tasks finish, because they use it for their
            // reads.
            _bacnetClient.Dispose();

            // Complete is raised before _run is cleared. A Search called from a Complete handler
            // therefore returns false.
            onComplete(_result);
            lock (_lockRun)
                _run = false;
        }

        private void bacnetClientOnIam(BacnetClient sender, BacnetAddress address,
            uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId)
        {
            // Add returns false for an address seen before (by BacnetAddress equality), so
            // repeated I-Am replies are ignored.
            if (!_bacnetAddressSet.Add(address))
                return;

            onProcess(TreeBuilderProcessEventArgs.MessageType.Info, "Find.", address);

            // The build runs as a separate task, so reading one device does not hold up the
            // handling of further replies.
            _taskCollection.AddTask(() =>
            {
                var device = BuildDevice(sender, address, deviceId);
                // A null result means the build failed, and the device is left out of the tree.
                if (device is null)
                    return;

                // Several device tasks can finish at the same moment, so additions to the shared
                // root are serialized.
                lock (_result)
                    _result.AddChild(device);
            });
        }

        /// <summary>
        /// Возвращает все адреса подсети.
        /// </summary>
        /// <param name="bacnetClient">
        /// Объект сетевого протокола.
        /// </param>
        /// <returns>
        /// Возвращает все адреса подсети.
        /// </returns>
        private HashSet<BacnetAddress> getAllBroadcastAddress(BacnetClient bacnetClient)
        {
            // A set, so two interfaces on the same subnet yield one broadcast address.
            var addressesList = new HashSet<BacnetAddress>();
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet
                    || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (var addressInformation
                            in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if
                            (
                                addressInformation.Address.AddressFamily ==
                                System.Net.Sockets.AddressFamily.InterNetwork
                            )
                            {
                                var adr = addressInformation.Address.GetAddressBytes();
                                var mask = addressInformation.IPv4Mask.GetAddressBytes();

                                // Four IPv4 bytes followed by two port bytes.
                                var addr = new byte[adr.Length + 2];
                                for (var i = 0; i < mask.Length; i++)
                                    addr[i] = (byte)(adr[i] | ((byte)(mask[i] ^ 0xFF)));

                                // The port is written big-endian into the last two bytes. For
                                // example, 47808 = 0xBAC0 gives 0xBA then 0xC0.
                                var nextPort = Convert.ToInt32((bacnetClient.Transport as BacnetIpUdpProtocolTransport).SharedPort);
                                addr[addr.Length - 1] = (byte)nextPort;
                                addr[addr.Length - 2] = (byte)(nextPort >> 8);

                                // Network number 0xFFFF is the BACnet global broadcast network.
                                addressesList.Add(new BacnetAddress(BacnetAddressTypes.IP, 0xFFFF, addr));
                            }
                        }
                    }
                }
            }
            return addressesList;
        }

        /// <summary>
        /// Строит устройство.
        /// </summary>
        /// <param name="bacnetClient">
        /// Объект BACnet.
        /// </param>
        /// <param name="bacnetAddress">
        /// Физический адрес.
        /// </param>
        /// <param name="deviceId">
        /// Идентификатор устройства.
        /// </param>
        /// <returns>
        /// Возвращает объект устройства.
        /// </returns>
        internal SyncObject BuildDevice(BacnetClient bacnetClient, BacnetAddress bacnetAddress, uint deviceId)
        {
            // Device node. Its Name is taken later from the device object found in its own object
            // list.
            var deviceSync = new SyncObject("BACNET_DEVICE", null, null);
            deviceSync.SyncOptions = SyncOptions.SyncValue | SyncOptions.SyncName | SyncOptions.SyncChildren;

            // Reverses the encoding in getAllBroadcastAddress: bytes 0–3 become a dotted IP, and
            // bytes 4–5 become a big-endian port, e.g. 0xBA, 0xC0 gives 47808.
            deviceSync.Address.Add("_ip_address", new SyncParam(string.Join(".", bacnetAddress.adr.Take(4))));
            deviceSync.Address.Add("_ip_port", new SyncParam((bacnetAddress.adr[4] << 8) | bacnetAddress.adr[5]));
            deviceSync.Address.Add("_device_id", new SyncParam(deviceId));

            var bacnetObjectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId);

            var propList = new List<BacnetValue>();
            try
            {
                // Array index 0 of PROP_OBJECT_LIST returns the element count, not the list
                // itself. A false result means no reply, and the whole device is dropped.
                if (!bacnetClient.ReadPropertyRequest(bacnetAddress, bacnetObjectId,
                    BacnetPropertyIds.PROP_OBJECT_LIST, out var countValues, 0, 0))
                {
                    onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.Timeout,
                        bacnetAddress, bacnetObjectId, "ReadPropertyRequest(PROP_OBJECT_LIST)");

                    return null;
                }

                // If the count is not an unsigned integer or does not parse, the loop is skipped
                // and the device ends up with no objects.
                if (countValues[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT
                    && int.TryParse(countValues[0].Value.ToString(), out var countObject))
                {
                    // BACnet array elements are 1-based. Elements 1..count are read with one
                    // request each, and any failed read drops the whole device.
                    for (uint i = 1; i <= countObject; i++)
                    {
                        if (!bacnetClient.ReadPropertyRequest(bacnetAddress, bacnetObjectId,
                            BacnetPropertyIds.PROP_OBJECT_LIST, out var elementValues, 0, i))
                        {
                            onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.Timeout,
                                bacnetAddress, bacnetObjectId, "ReadPropertyRequest(PROP_OBJECT_LIST)");

                            return null;
                        }
                        propList.AddRange(elementValues);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception, unlike a timeout, keeps the device. It is returned with whatever
                // children it has so far (none at this point) and is still added to the tree.
                onProcess(TreeBuilderProcessEventArgs.MessageType.Warning, e.Message,
                    bacnetAddress, bacnetObjectId, "ReadPropertyRequest(PROP_OBJECT_LIST)");

                return deviceSync;
            }

            if (propList == null)
            {
                onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.InvalidData,
                    bacnetAddress, bacnetObjectId, "ReadPropertyRequest(PROP_OBJECT_LIST)");
                return null;
            }

            // Every element must be an object identifier. Any other tag discards the whole device.
            foreach (var propEach in propList)
            {
                if (propEach.Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID)
                {
                    onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.InvalidData,
                                    bacnetAddress, bacnetObjectId, "ReadPropertyRequest(PROP_OBJECT_LIST)");
                    return null;
                }

                var currentBacnetObjectId = (BacnetObjectId)propEach.Value;
                // A single object that fails to build discards the whole device.
                var syncObject = buildObject(bacnetClient, bacnetAddress, currentBacnetObjectId);
                if (syncObject == null)
                    return null;

                // The device object inside its own list supplies the device's display name.
                if (currentBacnetObjectId.Type == BacnetObjectTypes.OBJECT_DEVICE)
                    deviceSync.Name = syncObject.Name;

                deviceSync.AddChild(syncObject);
            }

            return deviceSync;
        }

        private SyncObject buildObject(BacnetClient bacnetClient,
            BacnetAddress bacnetAddress,
            BacnetObjectId bacnetObjectId)
        {
            // Object node, addressed by its numeric type and instance number.
            var objectSync = new SyncObject("BACNET_OBJECT", null, null);

            objectSync.Address.Add("_object_type", new SyncParam((int)bacnetObjectId.Type));
            objectSync.Address.Add("_object_id", new SyncParam(bacnetObjectId.Instance));

            IList<BacnetReadAccessResult> propValues = null;
            try
            {
                // First asks for PROP_ALL. The array index 0xFFFFFFFF requests whole values rather
                // than a single element.
                if (!bacnetClient.ReadPropertyMultipleRequest(bacnetAddress,
                    bacnetObjectId, new BacnetPropertyReference[]
                    {
                        new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_ALL, 0xFFFFFFFF),
                    }, out propValues))
                {
                    onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.Timeout,
                        bacnetAddress, bacnetObjectId, "ReadPropertyMultipleRequest(PROP_ALL)");
                    return null;
                }
            }
            catch (Exception e)
            {
                onProcess(TreeBuilderProcessEventArgs.MessageType.Warning, e.Message,
                    bacnetAddress, bacnetObjectId, "ReadPropertyMultipleRequest(PROP_ALL)");

                // After an exception, falls back to the per-type property table. A type with no
                // entry keeps the object with no properties.
                if (!_bacnetObjectProperties.TryGetValue(bacnetObjectId.Type, out var requiredProperties))
                    return objectSync;

                try
                {
                    if (!bacnetClient.ReadPropertyMultipleRequest(bacnetAddress, bacnetObjectId,
                        requiredProperties
                            .Select(x => new BacnetPropertyReference((uint)x, 0xFFFFFFFF))
                            .ToArray(),
                        out propValues))
                    {
                        onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.Timeout,
                            bacnetAddress, bacnetObjectId, "ReadPropertyMultipleRequest(Required list)");
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    onProcess(TreeBuilderProcessEventArgs.MessageType.Warning, ex.Message,
                        bacnetAddress, bacnetObjectId, "ReadPropertyMultipleRequest(Required list)");
                    return objectSync;
                }
            }

            // Exactly one result is expected, because only one object was requested.
            if (propValues == null || propValues.Count != 1)
            {
                onProcess(TreeBuilderProcessEventArgs.MessageType.Error, Properties.Resources.InvalidData,
                    bacnetAddress, bacnetObjectId, "ReadPropertyMultipleRequest(...)");
                return null;
            }

            foreach (var propValue in propValues[0].values)
            {
                // Empty values are skipped, as are values carrying an error tag (such as a
                // property the device rejects), instead of failing the object.
                if (propValue.value.Count == 0)
                    continue;

                if (propValue.value.Any(x => x.Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR))
                    continue;

                var property = buildProperty(propValue);
                if (property == null)
                    return null;

                objectSync.AddChild(property);

                // The object takes its Name from PROP_OBJECT_NAME when that value is a character
                // string. Otherwise the name is never set.
                if (propValue.property.GetPropertyId() == BacnetPropertyIds.PROP_OBJECT_NAME
                    && propValue.value[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING)
                {
                    objectSync.Name = propValue.value[0].As<string>();
                }
            }

            return objectSync;
        }

        /// <summary>
        /// The node stores only the first value element; later elements of a list are not kept. It
        /// needs a non-empty value list, which buildObject ensures by skipping empty ones.
        /// </summary>
        private SyncObject buildProperty(BacnetPropertyValue bacnetPropertyValue)
        {
            var propertySync = new SyncObject("BACNET_PROPERTY", null, null)
            {
                Name = checkString(NameGenerator.GetNameProperty(bacnetPropertyValue.property.propertyIdentifier)),

                Address =
                {
                    {
                        "_property_type", new SyncParam((int) bacnetPropertyValue.property.propertyIdentifier)
                    },
                },

                Options =
                {
                    {
                        "_value_type", new SyncParam((int) bacnetPropertyValue.value[0].Tag)
                    },

                    {
                        "_value", new SyncParam((bacnetPropertyValue.value[0].Value is null)
                            ? null : checkString(bacnetPropertyValue.value[0].Value.ToString()))
                    },
                },
            };

            return propertySync;
        }

        /// <summary>
        /// Replaces angle brackets with underscores, e.g. "a&lt;b&gt;" becomes "a_b_".
        /// </summary>
        private static string checkString(string value)
            => value.Replace('<', '_').Replace('>', '_');

        /// <summary>
        /// Raised on the calling thread, which is either the timer thread or the background search
        /// task.
        /// </summary>
        private void onComplete(SyncObject result)
            => Complete?.Invoke(this, new TreeBuilderCompleteEventArgs(result));

        /// <summary>
        /// targetArgs are joined with commas to form the context prefix of the message.
        /// </summary>
        private void onProcess(TreeBuilderProcessEventArgs.MessageType messageType,
            string text, params object[] targetArgs)
            => Process?.Invoke(this, new TreeBuilderProcessEventArgs(messageType, text, targetArgs));

        /// <summary>
        /// Коллекция задач.
        /// </summary>
        private class TaskCollection
        {
            private List<Task> _list;
            private object _lock;
            /// <summary>
            /// False while WaitAll is running. Tasks offered during that time are dropped without
            /// notice.
            /// </summary>
            private bool _enable;
            private uint _deviceId;

            /// <summary>
            /// Создает объект типа <see cref="TaskCollection"/>.
            /// </summary>
            public TaskCollection()
            {
                _list = new List<Task>();
                _lock = new object();
                _enable = true;
            }

            /// <summary>
            /// Добавляет задачу.
            /// </summary>
            /// <param name="action">
            /// Делегат действия.
            /// </param>
            public void AddTask(Action action)
            {
                // Locked so that a task is never started after WaitAll has disabled adding.
                lock (_lock)
                {
                    if (_enable)
                        _list.Add(Task.Factory.StartNew(action));
                }
            }

            /// <summary>
            /// Ожидает завершения всех задач.
            /// </summary>
            public void WaitAll()
            {
                lock (_lock)
                    _enable = false;

                // Adding is disabled, so the snapshot holds every task. Clearing the list and
                // re-enabling adding afterwards leaves the collection ready for reuse.
                Task.WaitAll(_list.ToArray());
                _list.Clear();

                lock (_lock)
                    _enable = true;
            }
        }
    }
}
