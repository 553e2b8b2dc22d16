/*
 * Holds a single name constant, Name, whose text equals its identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class AxxAccessLevelTable
	{
		internal const string Name = "Name";
	}
}
