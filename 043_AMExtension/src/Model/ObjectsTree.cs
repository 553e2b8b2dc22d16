/*
 * XmlSerializer maps the TreeResult root here: its success and requestedType attributes become
 * properties. Each top-level Child element becomes one TreeElement in RootLevel.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace AM.Extension.Model
{
    [Serializable()]
    [XmlRoot("TreeResult")]
    public class ObjectsTree
    {
        [XmlAttribute("success")]
        public bool Success { get; set; }

        [XmlAttribute("requestedType")]
        public string RequestedType { get; set; }

        [XmlElement("Child", Type = typeof(TreeElement))]
        public TreeElement[] RootLevel { get; set; }
        
    }
}
