/*
 * Packs a set of fingerprint templates, one per finger, into base64 text holding an XML document,
 * and parses such text back into a dictionary keyed by finger number. PackOptions writes one
 * template element per option, with its attributes and a CaptureDevice child from
 * CaptureDeviceInfo.InjectToXml. TryParseOptions reverses this by handing each element to
 * tryParseOption, which in turn needs CaptureDeviceInfo.TryParse to succeed. Bad base64, bad XML
 * or a wrong root name fails the whole parse, while a single bad template is dropped silently.
 * CaptureDeviceInfo can also be read from a DRAREREX.Misc.Msg through its face_cd_* parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    using System.Text;
    using System.Xml.Linq;

    class FingerprintOption
    {
        internal byte[] Template
        {
            get;
            private set;
        }
        internal byte Quality
        {
            get;
            private set;
        }
        internal uint TemplateLength
        {
            get;
            private set;
        }
        internal byte FingerNumber
        {
            get;
            private set;
        }
        internal DateTime CaptureDateTime
        {
            get;
            private set;
        }
        internal CaptureDeviceInfo CaptureDevice
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores the arguments as given, with none of the range checks that tryParseOption
        /// applies. Template must be non-null before getElement runs, because
        /// Convert.ToBase64String rejects null.
        /// </summary>
        internal FingerprintOption(byte[] template, byte quality, uint templateLength, byte fingerNumber, DateTime captureDateTime, CaptureDeviceInfo captureDevice)
        {
            Template = template;
            Quality = quality;
            TemplateLength = templateLength;
            FingerNumber = fingerNumber;
            CaptureDateTime = captureDateTime;
            CaptureDevice = captureDevice;
        }

        /// <summary>
        /// The attribute null checks come first in the || chain, so short-circuiting stops before
        /// .Value is read on a missing attribute. Quality must be 1–100 and finger number 1–10; for
        /// example, quality 0 or finger 11 rejects the element.
        /// </summary>
        static bool tryParseOption(XElement templateElement, out FingerprintOption result)
        {
            result = null;
            var quality = templateElement.Attribute("quality");
            var fingerNumber = templateElement.Attribute("finger_number");
            var captureDateTime = templateElement.Attribute("captureDateTime");
            var templateLength = templateElement.Attribute("template_length");

            DateTime dateTime;
            byte qualityNumber, fingerNum;
            uint templLength;

            if (quality == null || fingerNumber == null || captureDateTime == null || templateLength == null ||
                !DateTime.TryParse(captureDateTime.Value, out dateTime) || !uint.TryParse(templateLength.Value, out templLength) ||
                !byte.TryParse(quality.Value, out qualityNumber) || !byte.TryParse(fingerNumber.Value, out fingerNum) ||
                qualityNumber == 0 || qualityNumber > 100 || fingerNum == 0 || fingerNum > 10)
                return false;

            CaptureDeviceInfo cdInfo;
            // A template without a valid CaptureDevice child is rejected, so an option packed with
            // a null CaptureDevice is lost when the text is parsed back.
            if (!CaptureDeviceInfo.TryParse(templateElement, out cdInfo))
                return false;
            // The element text is the base64 template. Bad base64 throws FormatException, which is
            // turned into false here.
            try
            {
                result = new FingerprintOption(System.Convert.FromBase64String(templateElement.Value),
                    qualityNumber, templLength, fingerNum, dateTime, cdInfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false with a null result when the text is not base64 or not XML, or the root is
        /// not named VeldedorFingerprintsBiometric. Otherwise it returns true, even when no
        /// template was valid, leaving an empty dictionary.
        /// </summary>
        internal static bool TryParseOptions(string source, out Dictionary<byte, FingerprintOption> result)
        {
            result = null;
            XElement root;
            
            try
            {
                // Encoding.Default must match the one PackOptions used. It is the system code page
                // on .NET Framework and UTF-8 on .NET Core, so text packed on one runtime can
                // decode differently on the other.
                root = XElement.Parse(Encoding.Default.GetString(Convert.FromBase64String(source)));
            }
            catch
            {
                return false;
            }

            if (root.Name != "VeldedorFingerprintsBiometric")
                return false;

            result = new Dictionary<byte, FingerprintOption>();
            foreach (var el in root.Elements("template"))
            {
                FingerprintOption template;
                // A later element with the same finger number replaces the earlier one, so each
                // finger keeps its last valid template.
                if (tryParseOption(el, out template))
                    result[template.FingerNumber] = template;
            }

            return true;
        }

        /// <summary>
        /// Only the dictionary values are written, not the keys, so each option's own FingerNumber
        /// becomes its key when the text is parsed again.
        /// </summary>
        internal static string PackOptions(Dictionary<byte, FingerprintOption> options)
        {
            var root = new XElement("VeldedorFingerprintsBiometric");
            foreach (var option in options.Values)
                root.Add(option.getElement());

            return Convert.ToBase64String(Encoding.Default.GetBytes(root.ToString()));
        }

        XElement getElement()
        {
            var element = new XElement("template", Convert.ToBase64String(Template));
            element.Add(new XAttribute("quality", Quality));
            element.Add(new XAttribute("template_length", TemplateLength));
            element.Add(new XAttribute("finger_number", FingerNumber));
            // XAttribute writes a DateTime in XML round-trip form, which DateTime.TryParse in
            // tryParseOption reads back.
            element.Add(new XAttribute("captureDateTime", CaptureDateTime));
            if(CaptureDevice != null)
                CaptureDevice.InjectToXml(element);

            return element;
        }
    }

    class CaptureDeviceInfo : ICloneable
    {
        internal string CoreType
        {
            get;
            private set;
        }

        internal string CoreId
        {
            get;
            private set;
        }

        internal string CoreName
        {
            get;
            private set;
        }

        internal Guid CoreGuid
        {
            get;
            private set;
        }

        internal string HWType
        {
            get;
            private set;
        }

        internal string Serial
        {
            get;
            private set;
        }

        internal CaptureDeviceInfo(string coreType, string coreId, string coreName, Guid coreGuid, string hwType, string serial)
        {
            CoreType = coreType;
            CoreId = coreId;
            CoreName = coreName;
            CoreGuid = coreGuid;
            HWType = hwType;
            Serial = serial;
        }

        /// <summary>
        /// True only when the message has every listed parameter; with no names given, All returns
        /// true.
        /// </summary>
        static bool areParamsExists(DRAREREX.Misc.Msg message, params string[] paramNames)
        {
            return paramNames.All(paramName => message.ContainsParam(paramName));
        }

        /// <summary>
        /// Fills captureDateTime independently of the result: it gets the parsed capture_date_time
        /// when that is present and valid, else DateTime.MinValue, even when the method returns
        /// false. Device info needs all six face_cd_* parameters and a GUID that Guid.TryParse
        /// accepts. The serial comes from face_cd_hw_serial, whereas the XML form uses cd_serial.
        /// </summary>
        internal static bool TryParseFromMessage(DRAREREX.Misc.Msg message, out CaptureDeviceInfo cdInfo, out DateTime captureDateTime)
        {
            cdInfo = null;
            captureDateTime = DateTime.MinValue;

            if(message.ContainsParam("capture_date_time"))
                if(!DateTime.TryParse(message.GetParam("capture_date_time"), out captureDateTime))
                    captureDateTime = DateTime.MinValue;

            Guid cdGuid;
            if (areParamsExists(message, "face_cd_core_type", "face_cd_core_id", "face_cd_core_name", 
                    "face_cd_core_guid", "face_cd_hw_type", "face_cd_hw_serial")
                 && Guid.TryParse(message.GetParam("face_cd_core_guid"), out cdGuid))
            {
                cdInfo = new CaptureDeviceInfo(message.GetParam("face_cd_core_type"), message.GetParam("face_cd_core_id"), 
                    message.GetParam("face_cd_core_name"), cdGuid, message.GetParam("face_cd_hw_type"), message.GetParam("face_cd_hw_serial"));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks for the CaptureDevice child that InjectToXml writes under the given element. Any
        /// missing attribute gives false, and coreGuid is null-checked before its Value is parsed.
        /// </summary>
        internal static bool TryParse(XElement root, out CaptureDeviceInfo result)
        {
            result = null;
            var device = root.Element("CaptureDevice");
            if (device == null) return false;

            var coreType = device.Attribute("cd_core_type");
            var coreId = device.Attribute("cd_core_id");
            var coreName = device.Attribute("cd_core_name");
            var coreGuid = device.Attribute("cd_core_guid");
            var hwType = device.Attribute("cd_hw_type");
            var serial = device.Attribute("cd_serial");

            Guid cdGuid;
            if (coreType == null || coreId == null || coreName == null || coreGuid == null || 
                !Guid.TryParse(coreGuid.Value, out cdGuid) || hwType == null || serial == null)
                return false;

            result = new CaptureDeviceInfo(coreType.Value, coreId.Value, coreName.Value, cdGuid, hwType.Value, serial.Value);
            return true;
        }

        /// <summary>
        /// Returns a new instance with the same values; the string references are shared, and
        /// strings cannot be changed.
        /// </summary>
        public object Clone()
        {
            return new CaptureDeviceInfo(CoreType, CoreId, CoreName, CoreGuid, HWType, Serial);
        }

        /// <summary>
        /// Adds the six attributes under the names TryParse expects. XAttribute throws
        /// ArgumentNullException for a null value, so every string property must be non-null here.
        /// The Guid is written in its default hyphenated form, which Guid.TryParse accepts.
        /// </summary>
        internal void InjectToXml(XElement root)
        {
            root.Add(new XElement("CaptureDevice",
                new XAttribute("cd_core_type", CoreType),
                new XAttribute("cd_core_id", CoreId),
                new XAttribute("cd_core_name", CoreName),
                new XAttribute("cd_core_guid", CoreGuid),
                new XAttribute("cd_hw_type", HWType),
                new XAttribute("cd_serial", Serial)));
        }
    }
}
