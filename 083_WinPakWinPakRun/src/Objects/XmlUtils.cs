using System.Xml.Linq;

namespace WinPak.WinPakRun.Objects
{
    static class XmlUtils
    {
        /// <summary>
        /// The text of the first child element with this name, or null when there is none.
        /// </summary>
        internal static string TryGetElementValue(XElement xml, string name)
        {
            var element = xml.Element(name);
            return element == null ? null : element.Value;
        }
    }
}
