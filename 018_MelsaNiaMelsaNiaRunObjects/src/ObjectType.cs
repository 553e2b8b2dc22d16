namespace MelsaNia.MelsaNiaRun.Objects
{
    /// <summary>
    /// Object type identifiers; most contain MELSANIA, and CYROVEX and PERSON are shared with other
    /// objects.
    /// </summary>
    internal static class ObjectType
    {
        internal const string CYROVEX = "CYROVEX";
        /// <summary>
        /// The constant name differs from its value, so SITE stands for the CYROVEX_SITE type.
        /// </summary>
        internal const string SITE = "CYROVEX_SITE";
        internal const string CONTROLLER = "MELSANIA";
        internal const string READER = "MELSANIA_READER";
        internal const string INPUT = "MELSANIA_INPUT";
        internal const string OUTPUT = "MELSANIA_OUTPUT";
        /// <summary>
        /// IOX_WINDA maps to the MELSANIA_IO16 type; use the value, not the name, when matching.
        /// </summary>
        internal const string IOX_WINDA = "MELSANIA_IO16";
        internal const string VIRTUAL_READER = "MELSANIA_VIRTUAL_READER";
        internal const string IO16_INPUT = "MELSANIA_IO16_INPUT";
        internal const string ZONE = "MELSANIA_ZONE";
        internal const string SCRIPT = "CYROVEX_SCRIPT";
        internal const string PERSON = "PERSON";

        /// <summary>
        /// Elevator group object types; each goes with a Kone*Params class in KoneGroupParams.cs.
        /// </summary>
        internal const string KONE_GROUP = "MELSANIA_KONE_GROUP";
        internal const string KONE_GROUP_CONTROLLER = "MELSANIA_KONE_GROUP_CONTROLLER";
        internal const string KONE_GROUP_FLOOR = "MELSANIA_KONE_GROUP_FLOOR";
        internal const string KONE_GROUP_DOP = "MELSANIA_KONE_GROUP_DOP";
        internal const string KONE_GROUP_DOP_CT = "MELSANIA_KONE_GROUP_DOP_CT";
        internal const string KONE_GROUP_COP = "MELSANIA_KONE_GROUP_COP";
        internal const string KONE_GROUP_CT = "MELSANIA_KONE_GROUP_CT";
    }
}
