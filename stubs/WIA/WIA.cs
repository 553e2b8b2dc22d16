// Stands in for the WIA (Windows Image Acquisition) COM interop the AccountManager uses to list
// scanners for document recognition. There is no WIA service on this machine, so the device manager
// lists the devices of the WIA_DEVICES environment variable ("id=name;..."), normally none. A listed
// scanner's id is the path of an image file: a scan transfers that file's bytes as the page.
using System;
using System.Collections;
using System.Collections.Generic;

namespace WIA
{
    public enum WiaDeviceType { UnspecifiedDeviceType = 0, ScannerDeviceType = 1, CameraDeviceType = 2, VideoDeviceType = 3 }

    public class DeviceInfo
    {
        public DeviceInfo(string id, string name, WiaDeviceType type) { DeviceID = id; Name = name; Type = type; }
        public string DeviceID { get; }
        public string Name { get; }
        public WiaDeviceType Type { get; }
        public Device Connect() { return new Device(DeviceID); }
    }

    public static class FormatID { public const string wiaFormatBMP = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}"; }

    public class Property
    {
        public object Value { get; private set; }
        public void set_Value(ref object value) { Value = value; }
    }

    public class Properties
    {
        readonly Dictionary<object, Property> _props = new Dictionary<object, Property>();
        public Property this[object id] { get { Property p; if (!_props.TryGetValue(id, out p)) _props[id] = p = new Property(); return p; } }
    }

    public class Device
    {
        readonly string _path;
        internal Device(string path) { _path = path; }
        /// <summary>WIA numbers items from 1: item 1 is the flatbed.</summary>
        public Item this[int index] { get { return Items[index]; } }
        public Dictionary<int, Item> Items { get { return new Dictionary<int, Item> { { 1, new Item(_path) } }; } }
    }

    public class Item
    {
        readonly string _path;
        internal Item(string path) { _path = path; }
        public Properties Properties { get; } = new Properties();
        public object Transfer(string formatId)
        {
            if (!System.IO.File.Exists(_path))
                throw new InvalidOperationException("WIA: no paper in the scanner " + _path);
            return new ImageFile(System.IO.File.ReadAllBytes(_path));
        }
    }

    public class Vector
    {
        readonly byte[] _data;
        internal Vector(byte[] data) { _data = data; }
        public object get_BinaryData() { return _data; }
    }

    public class ImageFile
    {
        internal ImageFile(byte[] data) { FileData = new Vector(data); }
        public Vector FileData { get; }
    }

    public class DeviceManager
    {
        public IEnumerable<DeviceInfo> DeviceInfos
        {
            get
            {
                var list = new List<DeviceInfo>();
                foreach (var d in (Environment.GetEnvironmentVariable("WIA_DEVICES") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var p = d.Split('=');
                    list.Add(new DeviceInfo(p[0], p.Length > 1 ? p[1] : p[0], WiaDeviceType.ScannerDeviceType));
                }
                return list;
            }
        }
    }
}
