namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  /// <summary>
  /// Codes are stored as strings. SYVOLOR is "1" and EWE4 is "2".
  /// </summary>
  internal static class PicVersion
  {
    internal const string SYVOLOR = "1";
    internal const string EWE4 = "2";
  }
}
