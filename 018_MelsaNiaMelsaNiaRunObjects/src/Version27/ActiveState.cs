/*
 * Sets UNKNOWN to -1, so default(ActiveState) is INACTIVE, value 0.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{

    internal enum ActiveState
    {
        UNKNOWN = -1,
        INACTIVE = 0,
        ACTIVE = 1,
        BLOCKED = 2
    }
}
