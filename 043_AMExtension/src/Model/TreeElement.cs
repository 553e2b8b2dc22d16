/*
 * One node of the object tree. XmlSerializer reads its type, id, name and guid attributes, nested
 * Child elements recursively into Children, and Param elements into Parameters.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace AM.Extension.Model
{
    [Serializable()]
    public class TreeElement
    {
        [XmlAttribute("type")]
        public string ObjectType { get; set; }

        [XmlAttribute("id")]
        public string ObjectId { get; set; }

        [XmlAttribute("name")]
        public string ObjectName { get; set; }

        /// <summary>
        /// A missing guid attribute leaves Guid.Empty; a malformed one makes deserialization throw.
        /// </summary>
        [XmlAttribute("guid")]
        public Guid ObjectGuid { get; set; }

        [XmlElement("Child", Type = typeof(TreeElement))]
        public TreeElement[] Children { get; set; }

        [XmlElement("Param", Type = typeof(ElementParam))]
        public ElementParam[] Parameters { get; set; }
    }
}
