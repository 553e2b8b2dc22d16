namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    /// <summary>
    /// Hardware variants held as strings. Compare them as strings, not numbers.
    /// </summary>
    internal static class PicVersion
    {
        /// <summary>
        /// sterownik z czytnikiem SYVOLOR 1 wyjscie
        /// </summary>
        internal const string SYVOLOR = "1";

        /// <summary>
        /// sterownik z czytnikiem EWE4 4 wyjscia
        /// </summary>
        internal const string EWE4 = "2";
    }
}
