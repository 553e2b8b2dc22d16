/*
 * Holds a single name constant, Day, whose text equals its identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	static class AxxHolidayTable
	{
		internal const string Day = "Day";
	}
}
