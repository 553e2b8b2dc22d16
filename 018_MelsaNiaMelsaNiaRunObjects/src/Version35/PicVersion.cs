/*
 * Holds codes kept as the strings "1" and "2", so compare them as text, not as numbers.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    static class PicVersion
    {
        internal const string SYVOLOR = "1";
        internal const string EWE4 = "2";
    }
}
