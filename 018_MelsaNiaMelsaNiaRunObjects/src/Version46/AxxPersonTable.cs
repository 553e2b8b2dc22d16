/*
 * Six field names. PassMode holds the lowercase-first text passMode.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxPersonTable
  {
    internal const string Id = "Id";
    internal const string Begin = "Begin";
    internal const string End = "End";
    internal const string PinCode = "PinCode";
    internal const string PassMode = "passMode";
    internal const string AccessCode = "AccessCode";
  }
}
