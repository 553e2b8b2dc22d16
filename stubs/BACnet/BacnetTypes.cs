// Stand-in for the open BACnet/IP stack (namespace System.IO.BACnet) that 003_QuadeDor and
// 034_QuadeDorCerberusProRun are written against; no package here serves it. This file: the
// value types and enumerations they use (numbers as in the BACnet standard), nothing more.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.IO.BACnet
{
    public enum BacnetAddressTypes { None = 0, IP = 1 }

    public enum BacnetObjectTypes : uint
    {
        OBJECT_ANALOG_VALUE = 2, OBJECT_BINARY_VALUE = 5, OBJECT_DEVICE = 8, OBJECT_GROUP = 11,
        OBJECT_MULTI_STATE_VALUE = 19, OBJECT_LIFE_SAFETY_POINT = 21, OBJECT_LIFE_SAFETY_ZONE = 22,
        OBJECT_STRUCTURED_VIEW = 29, OBJECT_ACCESS_CREDENTIAL = 32, OBJECT_CHARACTERSTRING_VALUE = 40,
        OBJECT_OCTETSTRING_VALUE = 47,
    }

    public enum BacnetPropertyIds : uint
    {
        PROP_ALL = 8, PROP_APDU_TIMEOUT = 11, PROP_DESCRIPTION = 28, PROP_EVENT_STATE = 36,
        PROP_LIST_OF_GROUP_MEMBERS = 53, PROP_MAX_APDU_LENGTH_ACCEPTED = 62, PROP_NUMBER_OF_APDU_RETRIES = 73,
        PROP_OBJECT_IDENTIFIER = 75, PROP_OBJECT_LIST = 76, PROP_OBJECT_NAME = 77, PROP_OBJECT_TYPE = 79,
        PROP_OUT_OF_SERVICE = 81, PROP_PRESENT_VALUE = 85, PROP_PRIORITY_ARRAY = 87,
        PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED = 96, PROP_PROTOCOL_SERVICES_SUPPORTED = 97,
        PROP_RELINQUISH_DEFAULT = 104, PROP_SEGMENTATION_SUPPORTED = 107, PROP_STATUS_FLAGS = 111,
        PROP_SYSTEM_STATUS = 112, PROP_MODE = 160, PROP_SUBORDINATE_LIST = 211,
    }

    public enum BacnetApplicationTags
    {
        BACNET_APPLICATION_TAG_NULL = 0, BACNET_APPLICATION_TAG_BOOLEAN = 1, BACNET_APPLICATION_TAG_UNSIGNED_INT = 2,
        BACNET_APPLICATION_TAG_SIGNED_INT = 3, BACNET_APPLICATION_TAG_REAL = 4, BACNET_APPLICATION_TAG_DOUBLE = 5,
        BACNET_APPLICATION_TAG_OCTET_STRING = 6, BACNET_APPLICATION_TAG_CHARACTER_STRING = 7,
        BACNET_APPLICATION_TAG_BIT_STRING = 8, BACNET_APPLICATION_TAG_ENUMERATED = 9, BACNET_APPLICATION_TAG_DATE = 10,
        BACNET_APPLICATION_TAG_TIME = 11, BACNET_APPLICATION_TAG_OBJECT_ID = 12,
        // not application tags on the wire: kinds of decoded values
        BACNET_APPLICATION_TAG_ERROR = 22, BACNET_APPLICATION_TAG_READ_ACCESS_RESULT = 33,
    }

    public enum BacnetErrorClasses { ERROR_CLASS_DEVICE = 0, ERROR_CLASS_OBJECT = 1, ERROR_CLASS_PROPERTY = 2 }

    public enum BacnetErrorCodes
    {
        ERROR_CODE_OTHER = 0, ERROR_CODE_UNKNOWN_OBJECT = 31, ERROR_CODE_UNKNOWN_PROPERTY = 32,
        ERROR_CODE_WRITE_ACCESS_DENIED = 40, ERROR_CODE_INVALID_ARRAY_INDEX = 42, ERROR_CODE_INTERNAL_ERROR = 135,
    }

    public enum BacnetConfirmedServices : byte
    {
        SERVICE_CONFIRMED_COV_NOTIFICATION = 1, SERVICE_CONFIRMED_SUBSCRIBE_COV = 5, SERVICE_CONFIRMED_READ_PROPERTY = 12,
        SERVICE_CONFIRMED_READ_PROP_MULTIPLE = 14, SERVICE_CONFIRMED_WRITE_PROPERTY = 15,
        SERVICE_CONFIRMED_SUBSCRIBE_COV_PROPERTY = 28,
    }

    public enum BacnetUnconfirmedServices : byte { SERVICE_UNCONFIRMED_I_AM = 0, SERVICE_UNCONFIRMED_COV_NOTIFICATION = 2, SERVICE_UNCONFIRMED_WHO_IS = 8 }

    /// <summary>Bit numbers in a device's services-supported bit string.</summary>
    public enum BacnetServicesSupported
    {
        SERVICE_SUPPORTED_CONFIRMED_COV_NOTIFICATION = 1, SERVICE_SUPPORTED_SUBSCRIBE_COV = 5,
        SERVICE_SUPPORTED_READ_PROPERTY = 12, SERVICE_SUPPORTED_READ_PROP_MULTIPLE = 14,
        SERVICE_SUPPORTED_WRITE_PROPERTY = 15, SERVICE_SUPPORTED_REINITIALIZE_DEVICE = 20, SERVICE_SUPPORTED_I_AM = 26,
        SERVICE_SUPPORTED_UNCONFIRMED_COV_NOTIFICATION = 28, SERVICE_SUPPORTED_WHO_IS = 34,
        SERVICE_SUPPORTED_SUBSCRIBE_COV_PROPERTY = 38, MAX_BACNET_SERVICES_SUPPORTED = 40,
    }

    public enum BacnetSegmentations { SEGMENTATION_BOTH = 0, SEGMENTATION_TRANSMIT = 1, SEGMENTATION_RECEIVE = 2, SEGMENTATION_NONE = 3 }

    public enum BacnetMaxSegments : byte
    {
        MAX_SEG0 = 0, MAX_SEG2 = 0x10, MAX_SEG4 = 0x20, MAX_SEG8 = 0x30, MAX_SEG16 = 0x40, MAX_SEG32 = 0x50,
        MAX_SEG64 = 0x60, MAX_SEG65 = 0x70,
    }

    public enum BacnetDeviceStatus { OPERATIONAL = 0 }

    [Flags]
    public enum BacnetStatusFlags { STATUS_FLAG_IN_ALARM = 1, STATUS_FLAG_FAULT = 2, STATUS_FLAG_OVERRIDDEN = 4, STATUS_FLAG_OUT_OF_SERVICE = 8 }

    public struct BacnetObjectId : IComparable<BacnetObjectId>
    {
        public BacnetObjectTypes type;
        public uint instance;

        public BacnetObjectId(BacnetObjectTypes type, uint instance) { this.type = type; this.instance = instance; }
        public BacnetObjectTypes Type { get { return type; } set { type = value; } }
        public uint Instance { get { return instance; } set { instance = value; } }

        /// <summary>"OBJECT_DEVICE:5", the form DeviceStorage files use too.</summary>
        public override string ToString() { return type + ":" + instance; }
        public static BacnetObjectId Parse(string text)
        {
            var parts = text.Split(':');
            return new BacnetObjectId((BacnetObjectTypes)Enum.Parse(typeof(BacnetObjectTypes), parts[0]), uint.Parse(parts[1], CultureInfo.InvariantCulture));
        }
        public override bool Equals(object obj) { return obj is BacnetObjectId && this == (BacnetObjectId)obj; }
        public override int GetHashCode() { return ((int)type << 22) ^ (int)instance; }
        public static bool operator ==(BacnetObjectId a, BacnetObjectId b) { return a.type == b.type && a.instance == b.instance; }
        public static bool operator !=(BacnetObjectId a, BacnetObjectId b) { return !(a == b); }
        public int CompareTo(BacnetObjectId other) { return type != other.type ? type.CompareTo(other.type) : instance.CompareTo(other.instance); }
    }

    public struct BacnetBitString
    {
        public byte bits_used;
        public byte[] value;

        public void SetBit(byte bit, bool on)
        {
            if (value == null) value = new byte[0];
            if (bit / 8 >= value.Length) Array.Resize(ref value, bit / 8 + 1);
            if (bit >= bits_used) bits_used = (byte)(bit + 1);
            if (on) value[bit / 8] |= (byte)(1 << (bit % 8)); else value[bit / 8] &= (byte)~(1 << (bit % 8));
        }
        public bool GetBit(int bit) { return value != null && bit < bits_used && (value[bit / 8] & (1 << (bit % 8))) != 0; }
        /// <summary>Bit 0 is the lowest bit of the number.</summary>
        public uint ConvertToInt() { uint r = 0; for (int i = 0; i < bits_used && i < 32; i++) if (GetBit(i)) r |= 1u << i; return r; }
        /// <summary>"1010": bit 0 first.</summary>
        public override string ToString() { var sb = new StringBuilder(); for (int i = 0; i < bits_used; i++) sb.Append(GetBit(i) ? '1' : '0'); return sb.ToString(); }
        public static BacnetBitString Parse(string text)
        {
            var r = new BacnetBitString { value = new byte[0] };
            for (int i = 0; i < text.Length; i++) r.SetBit((byte)i, text[i] == '1');
            return r;
        }
    }

    public struct BacnetError
    {
        public BacnetErrorClasses error_class;
        public BacnetErrorCodes error_code;
        public BacnetError(BacnetErrorClasses errorClass, BacnetErrorCodes errorCode) { error_class = errorClass; error_code = errorCode; }
        public override string ToString() { return error_class + ": " + error_code; }
    }

    public struct BacnetValue
    {
        public BacnetApplicationTags Tag;
        public object Value;

        public BacnetValue(BacnetApplicationTags tag, object value) { Tag = tag; Value = value; }
        /// <summary>The tag follows the value's type.</summary>
        public BacnetValue(object value)
        {
            Value = value;
            if (value == null) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
            else if (value is bool) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN;
            else if (value is uint) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT;
            else if (value is int) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT;
            else if (value is float) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL;
            else if (value is double) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE;
            else if (value is byte[]) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING;
            else if (value is BacnetBitString) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING;
            else if (value is BacnetObjectId) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID;
            else if (value is DateTime) Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE;
            else Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING;
        }

        public T As<T>() { return Value is T ? (T)Value : (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture); }

        public override string ToString()
        {
            if (Value == null) return string.Empty;
            var bytes = Value as byte[];
            return bytes != null ? BitConverter.ToString(bytes).Replace("-", "") : Value.ToString();
        }
    }

    public struct BacnetPropertyReference
    {
        public uint propertyIdentifier;
        public uint propertyArrayIndex;
        public BacnetPropertyReference(uint id, uint arrayIndex) { propertyIdentifier = id; propertyArrayIndex = arrayIndex; }
        public BacnetPropertyIds GetPropertyId() { return (BacnetPropertyIds)propertyIdentifier; }
        public override string ToString() { return GetPropertyId().ToString(); }
    }

    public struct BacnetPropertyValue
    {
        public BacnetPropertyReference property;
        public IList<BacnetValue> value;
        public byte priority;
    }

    public struct BacnetReadAccessSpecification
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyReference> propertyReferences;
        public BacnetReadAccessSpecification(BacnetObjectId objectIdentifier, IList<BacnetPropertyReference> propertyReferences)
        { this.objectIdentifier = objectIdentifier; this.propertyReferences = propertyReferences; }
    }

    public struct BacnetReadAccessResult
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyValue> values;
        public BacnetReadAccessResult(BacnetObjectId objectIdentifier, IList<BacnetPropertyValue> values)
        { this.objectIdentifier = objectIdentifier; this.values = values; }
    }

    /// <summary>A BACnet/IP address: 4 IP bytes and 2 port bytes (big-endian); net 0xFFFF marks a broadcast.</summary>
    public class BacnetAddress
    {
        public BacnetAddressTypes type;
        public ushort net;
        public byte[] adr;

        public BacnetAddress(BacnetAddressTypes addressType, ushort network, byte[] address) { type = addressType; net = network; adr = address ?? new byte[0]; }

        /// <summary>From "a.b.c.d:port".</summary>
        public BacnetAddress(BacnetAddressTypes addressType, string address, ushort network = 0)
        {
            type = addressType;
            net = network;
            var parts = address.Split(':');
            var ip = Net.IPAddress.Parse(parts[0]).GetAddressBytes();
            int port = int.Parse(parts[1], CultureInfo.InvariantCulture);
            adr = ip.Concat(new[] { (byte)(port >> 8), (byte)port }).ToArray();
        }

        internal Net.IPEndPoint EndPoint
        {
            get { return new Net.IPEndPoint(new Net.IPAddress(adr.Take(4).ToArray()), adr[4] << 8 | adr[5]); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as BacnetAddress;
            return other != null && other.type == type && other.net == net && other.adr.SequenceEqual(adr);
        }
        public override int GetHashCode() { return adr.Aggregate((int)net, (h, b) => h * 31 + b); }
        public override string ToString() { return adr.Length == 6 ? EndPoint.ToString() : BitConverter.ToString(adr); }
    }
}
