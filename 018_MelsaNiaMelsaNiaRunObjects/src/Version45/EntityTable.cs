/*
 * Two field names. ID holds Id with a capital I, unlike the lowercase id used in
 * GroupControllersTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class EntityTable
  {
    internal const string ID = "Id";
    internal const string TAG = "tag";
  }
}
