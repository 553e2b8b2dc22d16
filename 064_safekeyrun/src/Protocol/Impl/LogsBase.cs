/*
 * Declares the LOG_PARAMETER request, which adds a DATE_FROM and DATE_TO range to the LogBase
 * fields, and the LOGS response listing LOG entries.
 */
using System;
using System.Xml.Serialization;

namespace safekey.run.Protocol.Impl
{
    [XmlRoot("LOG_PARAMETER", IsNullable = false)]
    public class LogParameter : LogBase
    {
        [XmlAttribute("DATE_FROM")]
        public String DateFrom { get; set; }

        [XmlAttribute("DATE_TO")]
        public String DateTo { get; set; }

        /// <summary>
        /// Shared instance with no properties assigned, used where a request carries no range.
        /// </summary>
        public static readonly LogParameter EMPTY = new LogParameter();
    }

    [XmlRoot("LOGS", IsNullable = false)]
    public class Logs
    {
        [XmlElement("LOG")]
        public Log[] Items { get; set; }
    }
}
