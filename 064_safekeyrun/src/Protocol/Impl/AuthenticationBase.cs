/*
 * Maps the AUTHENTICATION XML element and its session child, whose ID attribute carries the
 * session identifier.
 */
using System;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
    [XmlRoot("AUTHENTICATION", IsNullable = false)]
    public class Authentication
    {
        [XmlElement("SESSSION")]
        public Session Session { get; set; }
    }

    public class Session
    {
        [XmlAttribute("ID")]
        public String Id { get; set; }
    }
}
