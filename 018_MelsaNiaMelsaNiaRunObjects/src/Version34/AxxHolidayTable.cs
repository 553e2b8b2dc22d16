/*
 * Holds a single name constant, Day, whose text equals its identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class AxxHolidayTable
	{
		internal const string Day = "Day";		
	}
}
