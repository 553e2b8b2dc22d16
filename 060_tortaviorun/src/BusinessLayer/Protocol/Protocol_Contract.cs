/*
 * Holds controller network settings in two forms. DeviceInfo is read from a reply payload or built
 * locally and compared by value; DeviceSettings is built locally and turned into bytes for
 * sending. Both derive the gateway from the address by setting its last octet to 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using tortavio.run.Utility;

namespace tortavio.run.BusinessLayer.Protocol
{
    // информация об устройстве
    internal sealed class DeviceInfo
    {
        // мак адрес
        public PhysicalAddress Mac { get; private set; }
        // IP адрес
        public IPAddress Address { get; private set; }
        // порт
        public ushort Port { get; private set; }
        // шлюз
        public IPAddress Gate { get; private set; }
        // состояния реле, поля не используются, так как не привязали ни к одной точке
        public byte[] DoorStatus { get; private set; }
        // пароль устройства
        public uint DeviceKey { get; private set; }
        // включен QR-сканнер
        public int EnableAnalysis { get; private set; }

        private const int START_INDEX = 1;
        private const int SIZE = 24;

        private DeviceInfo()
        {
            Address = IPAddress.None;
            Gate = IPAddress.None;
            Mac = PhysicalAddress.None;
        }

        /// <summary>
        /// Needs at least 24 bytes. Counting from offset 1, the address is bytes 1-4, the MAC bytes
        /// 5-10, the gateway bytes 11-14 and the port starts at 19; bytes 15-18 are skipped.
        /// DoorStatus comes from bytes 46-47 and is shorter or empty when the payload ends earlier.
        /// DeviceKey and EnableAnalysis stay 0.
        /// </summary>
        internal static bool TryParse(IEnumerable<byte> data, out DeviceInfo info)
        {
            // info is non-null even when false is returned and then holds IPAddress.None and
            // PhysicalAddress.None.
            info = new DeviceInfo();
            var raw = data.ToList();
            if (raw.Count >= SIZE)
            {
                info.Address = new IPAddress(raw.GetRange(START_INDEX, 4).ToArray());
                info.Mac = new PhysicalAddress(raw.GetRange(START_INDEX + 4, 6).ToArray());
                info.Gate = new IPAddress(raw.GetRange(START_INDEX + 10, 4).ToArray());
                info.Port = raw.ToUInt16(START_INDEX + 18, true);
                info.DoorStatus = data.Skip(45 + 1).Take(2).ToArray();
                return true;
            }
            return false;
        }
        // создает новый экземпляр
        internal static DeviceInfo Create(IPAddress address, ushort port, PhysicalAddress mac, uint devKey, int enableAnal)
        {
            var gate = address.GetAddressBytes();
            gate[3] = 1;
            return new DeviceInfo
            {
                Mac = mac ?? PhysicalAddress.None,
                Address = address ?? IPAddress.None,
                Port = port,
                Gate = new IPAddress(gate),
                DeviceKey = devKey,
                EnableAnalysis = enableAnal
            };
        }

        public override bool Equals(object obj) => (obj is DeviceInfo info) ? Equals(info) : base.Equals(obj);
        /// <summary>
        /// Gate and DoorStatus are ignored, so a parsed and a created instance compare equal when
        /// their MAC, address, port, key and flag match.
        /// </summary>
        public bool Equals(DeviceInfo info) => info != null &&
            info.Mac.Equals(Mac) &&
            info.Address.Equals(Address) &&
            info.Port.Equals(Port) &&
            info.DeviceKey.Equals(DeviceKey) &&
            info.EnableAnalysis.Equals(EnableAnalysis);

        /// <summary>
        /// Hashes only Mac, Address and Port, a subset of what Equals compares, so equal instances
        /// always get the same hash.
        /// </summary>
        public override int GetHashCode() => HashCodeUtility.GetHashForObjects(new object[] { Mac, Address, Port });
    }

    // контраакт для установки новых настроек устройства
    internal class DeviceSettings
    {
        // текущий мак-адрес
        public PhysicalAddress MacOld { get; private set; }
        // новый мак-адрес
        public PhysicalAddress MacNew { get; private set; }
        // хостовый ip-адрес
        public IPAddress Address { get; private set; }
        // хостовый порт
        public ushort Port { get; private set; }
        // маска подсети
        public IPAddress Mask { get; private set; }
        // шлюз
        public IPAddress Gate { get; private set; }

        private DeviceSettings() { }

        internal IEnumerable<byte> ToBytes()
        {
            // The wire order differs from the property order: old MAC, address, new MAC, gateway,
            // mask, then the 2-byte port. That makes 26 bytes for IPv4 values.
            var data = new List<byte>();
            data.AddRange(MacOld.GetAddressBytes());
            data.AddRange(Address.GetAddressBytes());
            data.AddRange(MacNew.GetAddressBytes());
            data.AddRange(Gate.GetAddressBytes());
            data.AddRange(Mask.GetAddressBytes());
            data.AddRange(Port.GetBytes(true));
            return data;
        }
        // создает новый экземпляр
        internal static DeviceSettings Create(PhysicalAddress mac, IPAddress address, ushort port)
        {
            var gate = address.GetAddressBytes();
            gate[3] = 1;
            return new DeviceSettings
            {
                MacOld = mac,
                MacNew = mac,
                Address = address,
                Port = port,
                Gate = new IPAddress(gate),
                Mask = IPAddress.Parse("255.255.240.0")
            };
        }
    }
}
