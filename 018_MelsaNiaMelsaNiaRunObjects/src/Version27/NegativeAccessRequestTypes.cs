/*
 * Holds plain int constants, not an enum, so nothing restricts an int variable to 1 or 2.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
	static class NegativeAccessRequestTypes
	{
		internal const int SuspeciousBehavior = 1;
		internal const int RepeatedRequestCancelled = 2;
	}
}
