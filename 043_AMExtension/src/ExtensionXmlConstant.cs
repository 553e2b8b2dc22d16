namespace AM.Extension
{
    /// <summary>
    /// Имена атрибутов, используемые при получении списка объектов PermReader
    /// </summary>
    public static class ExtensionXmlConstant
    {
        /// <summary>
        /// These strings must match the XmlAttribute and XmlElement names on ObjectsTree,
        /// TreeElement and ElementParam, or manual parsing and serialization disagree.
        /// </summary>
        public const string TYPE = "type";
        public const string ID = "id";
        public const string NAME = "name";
        public const string VALUE = "value";
        public const string GUID = "guid";

        /// <summary>
        /// Узел
        /// </summary>
        public const string CHILD = "Child";

        /// <summary>
        /// Параметр
        /// </summary>
        public const string PARAM = "Param";

        /// <summary>
        /// Корневой узел объекта TreeElement
        /// </summary>
        public const string TREE_RESULT = "TreeResult";

        /// <summary>
        /// Attribute names on the TreeResult root element.
        /// </summary>
        public const string REQUESTED_TYPE = "requestedType";
        public const string SUCCESS = "success";
    }
}
