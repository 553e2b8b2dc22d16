/*
 * An enum with explicit values from -1 to 2.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal enum ActiveState
  {
    /// <summary>
    /// Because UNKNOWN is -1, default(ActiveState) is INACTIVE (0), not UNKNOWN.
    /// </summary>
    UNKNOWN = -1,
    INACTIVE = 0,
    ACTIVE = 1,
    BLOCKED = 2
  }
}
