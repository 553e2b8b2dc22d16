/*
 * Holds the states as signed values. default(ActiveState) is INACTIVE, not UNKNOWN, because the
 * default is zero.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    internal enum ActiveState
    {
        UNKNOWN = -1,
        INACTIVE = 0,
        ACTIVE = 1,
        BLOCKED = 2
    }
}
