/*
 * Two int codes, Card = 1 and AccessCode = 2. Zero isn't among them.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class PositiveAccessRequestTypes
  {
    internal const int Card = 1;
    internal const int AccessCode = 2;
  }
}
