/*
 * Maps an ERRORS XML element to an array of ERROR entries, each exposing its MESSAGE attribute.
 */
using System;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
    [XmlRoot("ERRORS")]
    public class Errors
    {
        [XmlElement("ERROR")]
        public Error[] Items { get; set; }
    }

    public class Error
    {
        [XmlAttribute("MESSAGE")]
        public String Message { get; set; }
    }
}
