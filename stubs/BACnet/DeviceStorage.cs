// Stand-in BACnet stack (see BacnetTypes.cs): the objects a local BACnet device serves, loaded
// from a storage file <DeviceStorage><Objects><Object Type=".." Instance=".."><Properties>
// <Property Id="PROP_.." Tag="BACNET_APPLICATION_TAG_.."><Value>text</Value>...</Property>.
// Values are kept as text and read back in the property's tag; an object id is "OBJECT_X:n",
// a bit string "0110" (bit 0 first).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace System.IO.BACnet.Storage
{
    public class DeviceStorage
    {
        public class Property
        {
            public BacnetPropertyIds Id;
            public BacnetApplicationTags Tag;
            public string[] Value;
        }

        public class Object
        {
            public BacnetObjectTypes Type;
            public uint Instance;
            public Property[] Properties;
        }

        public enum ErrorCodes { Good = 0, GenericError = -1, NotExist = -2, NotForMe = -3, WriteAccessDenied = -4 }

        public delegate void ReadOverrideHandler(BacnetObjectId objectId, BacnetPropertyIds propertyId, uint arrayIndex, out IList<BacnetValue> value, out ErrorCodes status, out bool handled);

        /// <summary>Lets the owner answer a read before the stored values are looked at.</summary>
        public event ReadOverrideHandler ReadOverride;

        public Object[] Objects { get; set; }
        public uint DeviceId { get; set; }

        /// <summary>Loads a storage file; a non-zero <paramref name="deviceId"/> becomes the instance of its device object.</summary>
        public static DeviceStorage Load(string path, uint deviceId = 0)
        {
            var objects = XDocument.Load(path).Root.Element("Objects").Elements("Object").Select(o => new Object
            {
                Type = (BacnetObjectTypes)Enum.Parse(typeof(BacnetObjectTypes), (string)o.Attribute("Type")),
                Instance = uint.Parse((string)o.Attribute("Instance"), CultureInfo.InvariantCulture),
                Properties = o.Element("Properties").Elements("Property").Select(p => new Property
                {
                    Id = (BacnetPropertyIds)Enum.Parse(typeof(BacnetPropertyIds), (string)p.Attribute("Id")),
                    Tag = (BacnetApplicationTags)Enum.Parse(typeof(BacnetApplicationTags), (string)p.Attribute("Tag")),
                    Value = p.Elements("Value").Select(v => v.Value).ToArray(),
                }).ToArray(),
            }).ToArray();
            var device = objects.FirstOrDefault(o => o.Type == BacnetObjectTypes.OBJECT_DEVICE);
            if (device == null) throw new InvalidDataException(path + " holds no device object");
            if (deviceId != 0)
            {
                device.Instance = deviceId;
                foreach (var p in device.Properties.Where(p => p.Id == BacnetPropertyIds.PROP_OBJECT_IDENTIFIER))
                    p.Value = new[] { new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId).ToString() };
            }
            return new DeviceStorage { Objects = objects, DeviceId = device.Instance };
        }

        Object find(BacnetObjectId objectId)
        {
            return Objects.FirstOrDefault(o => o.Type == objectId.type && o.Instance == objectId.instance);
        }

        /// <summary>Array index 0 reads the count, n the n-th value, uint.MaxValue all of them.</summary>
        public ErrorCodes ReadProperty(BacnetObjectId objectId, BacnetPropertyIds propertyId, uint arrayIndex, out IList<BacnetValue> value)
        {
            value = null;
            if (ReadOverride != null)
            {
                ErrorCodes status;
                bool handled;
                ReadOverride(objectId, propertyId, arrayIndex, out value, out status, out handled);
                if (handled) return status;
            }
            var obj = find(objectId);
            var property = obj == null ? null : obj.Properties.FirstOrDefault(p => p.Id == propertyId);
            if (property == null) return ErrorCodes.NotExist;
            try
            {
                var all = property.Value.Where(v => v.Length > 0 || property.Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING
                                                                  || property.Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING)
                    .Select(v => parse(property.Tag, v)).ToList();
                if (arrayIndex == uint.MaxValue) value = all;
                else if (arrayIndex == 0) value = new[] { new BacnetValue((uint)all.Count) };
                else if (arrayIndex <= all.Count) value = new[] { all[(int)arrayIndex - 1] };
                else return ErrorCodes.NotExist;
                return ErrorCodes.Good;
            }
            catch (FormatException)
            {
                return ErrorCodes.GenericError;
            }
        }

        public void ReadPropertyMultiple(BacnetObjectId objectId, IList<BacnetPropertyReference> properties, out IList<BacnetPropertyValue> values)
        {
            values = properties.Select(p => read(objectId, p)).ToList();
        }

        /// <summary>Every stored property of the object; false for an unknown object.</summary>
        public bool ReadPropertyAll(BacnetObjectId objectId, out IList<BacnetPropertyValue> values)
        {
            var obj = find(objectId);
            values = obj == null ? null : obj.Properties.Select(p => read(objectId, new BacnetPropertyReference((uint)p.Id, uint.MaxValue))).ToList();
            return obj != null;
        }

        BacnetPropertyValue read(BacnetObjectId objectId, BacnetPropertyReference reference)
        {
            IList<BacnetValue> value;
            var status = ReadProperty(objectId, (BacnetPropertyIds)reference.propertyIdentifier, reference.propertyArrayIndex, out value);
            if (status != ErrorCodes.Good)
            {
                var code = find(objectId) == null ? BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT : status == ErrorCodes.NotExist ? BacnetErrorCodes.ERROR_CODE_UNKNOWN_PROPERTY : BacnetErrorCodes.ERROR_CODE_OTHER;
                value = new[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR, new BacnetError(BacnetErrorClasses.ERROR_CLASS_PROPERTY, code)) };
            }
            return new BacnetPropertyValue { property = reference, value = value };
        }

        /// <summary>Stores the values as text in the property's own tag (array index: as in ReadProperty).</summary>
        public ErrorCodes WriteProperty(BacnetObjectId objectId, BacnetPropertyIds propertyId, uint arrayIndex, IList<BacnetValue> value, bool addIfNotExits = false)
        {
            var obj = find(objectId);
            if (obj == null) return ErrorCodes.NotExist;
            var property = obj.Properties.FirstOrDefault(p => p.Id == propertyId);
            if (property == null)
            {
                if (!addIfNotExits) return ErrorCodes.NotExist;
                property = new Property { Id = propertyId, Tag = value.Count > 0 ? value[0].Tag : BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL, Value = new string[0] };
                obj.Properties = obj.Properties.Concat(new[] { property }).ToArray();
            }
            var text = value.Select(v => format(v.Value)).ToArray();
            if (arrayIndex == uint.MaxValue || property.Value.Length <= 1 && arrayIndex == 1) property.Value = text;
            else if (arrayIndex >= 1 && arrayIndex <= property.Value.Length && text.Length == 1) property.Value[arrayIndex - 1] = text[0];
            else return ErrorCodes.GenericError;
            return ErrorCodes.Good;
        }

        /// <summary>A write with priority goes to the object's priority array; objects without one: NotForMe.</summary>
        public ErrorCodes WriteCommandableProperty(BacnetObjectId objectId, BacnetPropertyIds propertyId, BacnetValue value, uint priority)
        {
            var obj = find(objectId);
            var array = obj == null ? null : obj.Properties.FirstOrDefault(p => p.Id == BacnetPropertyIds.PROP_PRIORITY_ARRAY);
            if (propertyId != BacnetPropertyIds.PROP_PRESENT_VALUE || array == null) return ErrorCodes.NotForMe;
            if (priority < 1 || priority > 16 || array.Value.Length != 16) return ErrorCodes.GenericError;
            array.Value[priority - 1] = value.Value == null ? "" : format(value.Value);
            var active = array.Value.FirstOrDefault(v => v.Length > 0);
            var fallback = obj.Properties.FirstOrDefault(p => p.Id == BacnetPropertyIds.PROP_RELINQUISH_DEFAULT);
            return WriteProperty(objectId, propertyId, uint.MaxValue, new[] { new BacnetValue(active ?? (fallback == null ? "" : fallback.Value[0])) });
        }

        static string format(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static BacnetValue parse(BacnetApplicationTags tag, string text)
        {
            var c = CultureInfo.InvariantCulture;
            object v;
            switch (tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL: v = null; break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN: v = text == "1" || bool.Parse(text == "0" ? "false" : text); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED: v = uint.Parse(text, c); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT: v = int.Parse(text, c); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL: v = float.Parse(text, c); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE: v = double.Parse(text, c); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING:
                    v = Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING: v = BacnetBitString.Parse(text); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME: v = DateTime.Parse(text, c); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID: v = BacnetObjectId.Parse(text); break;
                default: v = text; break;
            }
            return new BacnetValue(tag, v);
        }
    }
}
