/*
 * One name/value pair, serialized as the name and value attributes of a Param element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace AM.Extension.Model
{
    [Serializable()]
    public class ElementParam
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }

}
