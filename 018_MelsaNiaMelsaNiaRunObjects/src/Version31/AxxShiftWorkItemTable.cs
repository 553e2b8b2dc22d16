/*
 * Holds a single name constant, TimezoneId, whose text is identical to the identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	static class AxxShiftWorkItemTable
	{
		internal const string TimezoneId = "TimezoneId";
	}
}
