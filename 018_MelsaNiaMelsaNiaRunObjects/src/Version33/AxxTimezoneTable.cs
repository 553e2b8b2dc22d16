/*
 * Holds one compile-time name string, "Name", under the identifier NAME.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
	static class AxxTimezoneTable
	{
		internal const string NAME = "Name";
	}
}
