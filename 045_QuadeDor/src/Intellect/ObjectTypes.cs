/*
 * Defines the tree's object type names as string constants and gives the maximum object count for
 * each type: the protocol limit for areas, zones and doors, one for the root, and zero for any
 * other string.
 */
namespace QuadeDor.Intellect
{
    static class ObjectTypes
    {
        internal const string ROOT = "ELREDEX";
        internal const string DOOR = "ELREDEX_DOOR";
        internal const string AREA = "ELREDEX_AREA";
        internal const string ZONE = "ELREDEX_ZONE";

        internal static int GetMaxObjectCount( string objectType )
        {
            switch (objectType)
            {
                case AREA: return run.Protocol.Consts.MAX_AREA_COUNT;
                case ZONE: return run.Protocol.Consts.MAX_ZONE_COUNT;
                case DOOR: return run.Protocol.Consts.MAX_DOOR_COUNT;
                case ROOT: return 1;
                default: return 0;
            }
        }
    }
}
