/*
 * Defines the XML shape of an object-tree reply and the event-argument wrappers that deliver tree
 * replies and core messages to subscribers. An XmlSerializer maps a TreeResult root with success
 * and requestedType attributes onto ObjectsTree. Each Child element becomes a TreeElement, and
 * each Param element becomes a name/value pair.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using QuadeDor;
using QuadeDor.StorageObjects;
using Newtonsoft.Json.Linq;

namespace PersonExtentions
{
    #region TreeRequest types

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

    [Serializable]
    public class TreeElement
    {
        [XmlAttribute("type")]
        public string ObjectType { get; set; }

        [XmlAttribute("id")]
        public string ObjectId { get; set; }

        [XmlAttribute("name")]
        public string ObjectName { get; set; }

        [XmlAttribute("guid")]
        public Guid ObjectGuid { get; set; }

        /// <summary>
        /// Nested Child elements deserialize recursively into further TreeElement levels, so the
        /// depth follows the XML.
        /// </summary>
        [XmlElement("Child", Type = typeof(TreeElement))]
        public TreeElement[] Children { get; set; }

        [XmlElement("Param", Type = typeof(ElementParam))]
        public ElementParam[] Parameters { get; set; }
    }

    [Serializable]
    public class ElementParam
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }

    public class ObjectsTreeArgs : EventArgs
    {
        public ObjectsTree Tree { get; private set; }
        /// <summary>
        /// The constructor is internal, so only this assembly creates these arguments; subscribers
        /// only read Tree.
        /// </summary>
        internal ObjectsTreeArgs(ObjectsTree tree)
        {
            Tree = tree;
        }
    }

    public class CoreMessageArgs : EventArgs
    {
        public DRAREREX.Misc.Msg Event { get; private set; }
        /// <summary>
        /// The constructor is internal, so only this assembly wraps core messages; subscribers only
        /// read Event.
        /// </summary>
        internal CoreMessageArgs(DRAREREX.Misc.Msg ev)
        {
            Event = ev;
        }
    }

    #endregion
}
