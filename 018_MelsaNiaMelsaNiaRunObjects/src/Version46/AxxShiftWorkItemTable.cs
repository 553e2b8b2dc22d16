/*
 * One field name: TimezoneId.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxShiftWorkItemTable
  {
    internal const string TimezoneId = "TimezoneId";
  }
}
