/*
 * Converts face biometric data to and from a Base64 string that wraps an XML document with a
 * VeldedorFaceBiometric root. TryParse decodes the Base64, parses the XML, checks the root
 * attributes, reads up to two templates through tryParseFaceTemplate and takes the device details
 * from CaptureDeviceInfo.TryParse. ToString builds the same shape back. The second template is
 * read or written only after the first, so a parsed or serialized record holds no template arrays,
 * the first alone, or both. Clone gives the copy its own device info but passes it the same
 * template arrays.
 */
using System;
using System.Text;
using System.Xml.Linq;

namespace QuadeDor
{
    class PersonFaceData : ICloneable
    {
        internal byte[] Template1 { get; private set; }
        internal byte Template1Quality { get; private set; }
        internal byte[] Template2 { get; private set; }
        internal byte Template2Quality { get; private set; }

        internal DateTime CaptureDateTime { get; private set; }
        internal CaptureDeviceInfo CaptureDevice { get; private set; }

        internal PersonFaceData(byte[] template1, byte template1Quality, byte[] template2, byte template2Quality, DateTime captureDateTime, CaptureDeviceInfo captureDevice)
        {
            Template1 = template1;
            Template1Quality = template1Quality;
            Template2 = template2;
            Template2Quality = template2Quality;
            CaptureDateTime = captureDateTime;
            CaptureDevice = captureDevice;
        }

        /// <summary>
        /// Quality must be 1 to 100: "0" and "101" are rejected, and "300" fails byte parsing. On
        /// any false return the template out value is null.
        /// </summary>
        static bool tryParseFaceTemplate(XElement root, bool isFirst, out byte quality, out byte[] template)
        {
            quality = 0;
            template = null;

            // isFirst picks the element name, so one routine reads both template slots.
            var templateElement = root.Element(isFirst ? "template1" : "template2");
            if (templateElement == null || string.IsNullOrWhiteSpace(templateElement.Value))
                return false;

            var qualityValue = templateElement.Attribute("quality");
            if (qualityValue == null || !byte.TryParse(qualityValue.Value, out quality) || quality == 0 || quality > 100)
                return false;

            try
            {
                template = Convert.FromBase64String(templateElement.Value);
            }
            catch
            {
                // ignore
            }

            return true;
        }

        internal static bool TryParse(string source, out PersonFaceData result)
        {
            result = null;

            XElement root;
            try
            {
                // Any failure in Base64 decoding or XML parsing lands in the catch and yields
                // false. Encoding.Default matches the encoding ToString uses.
                root = XElement.Parse(Encoding.Default.GetString(Convert.FromBase64String(source)));
            }
            catch
            {
                return false;
            }

            if (root.Name != "VeldedorFaceBiometric")
                return false;

            var template1Present = root.Attribute("template1_present");
            var template2Present = root.Attribute("template2_present");
            var captureDateTimeValue = root.Attribute("captureDateTime");

            DateTime captureDateTime;
            // Both presence flags must exist even when their value is false, and the capture time
            // must parse, or the whole record is rejected.
            if (template1Present == null || template2Present == null || captureDateTimeValue == null || !DateTime.TryParse(captureDateTimeValue.Value, out captureDateTime))
                return false;

            byte[] template1 = null;
            byte template1Quality = 0;
            byte[] template2 = null;
            byte template2Quality = 0;

            // The second template is tried only after the first succeeds. If the second is flagged
            // present but fails, the first is dropped as well, so the result carries no template
            // arrays rather than half a pair.
            if (template1Present.Value == "true" && tryParseFaceTemplate(root, true, out template1Quality, out template1))
            {
                if (template2Present.Value == "true" && !tryParseFaceTemplate(root, false, out template2Quality, out template2))
                {
                    template1Quality = 0;
                    template1 = null;
                }
            }

            CaptureDeviceInfo captureDevice;

            // Unlike a bad template, missing or invalid device details fail the whole parse.
            if (!CaptureDeviceInfo.TryParse(root, out captureDevice))
                return false;

            result = new PersonFaceData(template1, template1Quality, template2, template2Quality, captureDateTime, captureDevice);

            return true;
        }

        public object Clone()
        {
            // The copy holds the same template array references, so changing their bytes shows up
            // in both objects.
            return new PersonFaceData(
                Template1, Template1Quality,
                Template2, Template2Quality,
                CaptureDateTime, (CaptureDeviceInfo)CaptureDevice.Clone());
        }

        public override string ToString()
        {
            // A bool XAttribute is written as lowercase "true" or "false", which is the text
            // TryParse compares the presence flags with.
            var root = new XElement("VeldedorFaceBiometric",
                new XAttribute("template1_present", Template1 != null),
                new XAttribute("template2_present", Template2 != null),
                new XAttribute("captureDateTime", CaptureDateTime));

            if (CaptureDevice != null)
                CaptureDevice.InjectToXml(root);

            if (Template1 != null)
            {
                root.Add(new XElement("template1",
                    Convert.ToBase64String(Template1),
                    new XAttribute("quality", Template1Quality)));

                // This is nested so that template2 is written only together with template1,
                // matching the order in which TryParse reads them.
                if (Template2 != null)
                {
                    root.Add(new XElement("template2",
                        Convert.ToBase64String(Template2),
                        new XAttribute("quality", Template2Quality)));
                }
            }
            return Convert.ToBase64String(Encoding.Default.GetBytes(root.ToString()));
        }

    }
}
