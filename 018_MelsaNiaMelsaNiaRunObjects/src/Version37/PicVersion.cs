/*
 * Maps two version names to the string codes "1" and "2".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class PicVersion
	{
		public const string SYVOLOR = "1";
		public const string EWE4 = "2";
	}
}
