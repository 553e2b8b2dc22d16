/*
 * State values where UNKNOWN is -1, so 0 means inactive, not unknown.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal enum ActiveState
    {
        UNKNOWN = -1,
        INACTIVE = 0,
        ACTIVE = 1,
        BLOCKED = 2,
    }
}
