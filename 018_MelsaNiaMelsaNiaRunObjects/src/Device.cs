// Core object types and parameter names of the access points (declared nowhere in the part): written
// from their callers in Version46 (level items by access point type, elevator groups from
// KONE.Storage, whose keys are these type names).
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class Device
    {
        internal const string TYPE_MELSANIA_READER = ObjectType.READER;
        internal const string TYPE_MELSANIA_KONE_GROUP_CT = ObjectType.KONE_GROUP_CT;
        internal const string TYPE_MELSANIA_KONE_GROUP_FLOOR = ObjectType.KONE_GROUP_FLOOR;
        internal const string CLASS_MELSANIA_KONE_GROUP = ObjectType.KONE_GROUP;
        internal const string CLASS_MELSANIA_KONE_GROUP_CT = TYPE_MELSANIA_KONE_GROUP_CT;
        internal const string CLASS_MELSANIA_KONE_GROUP_FLOOR = TYPE_MELSANIA_KONE_GROUP_FLOOR;
        /// <summary>The reader's PIN mode, as SiteManager reads it.</summary>
        internal const string PARAM_PIN = "_pin";
    }

    internal static class MelsaNiaReader
    {
        internal const string TYPE_MELSANIA_VIRTUAL_READER = ObjectType.VIRTUAL_READER;
    }
}
